using System;
using System.Reflection;
using Core.Analytics;
using Kanga;
using Kanga.Market;
using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts on an empty engine with no save data, reachable network and no ads.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Engine.DestroyAll();
		PlayerPrefs.DeleteAll();
		Dispatcher.s_sent.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public void Dispose()
	{
		Engine.DestroyAll();
	}

	protected static int Balance( string currency )
	{
		return BankManager.Instance.GetCurrencyBalance( currency );
	}

	protected static void Give( string currency, int amount )
	{
		MutationHistoryManager.Instance.DoBankTransaction( currency, amount, "test" );
	}

	protected static DrawItServerObject.DrawItGameSettings Settings()
	{
		return DrawItGameSettingsManager.Instance.GetGameSettings();
	}

	/// <summary>
	/// A serialized field, as the scene holds it.
	/// </summary>
	protected static T Field<T>( object target, string name )
	{
		for( Type t = target.GetType(); t != null; t = t.BaseType )
		{
			FieldInfo field = t.GetField( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
			if( field != null )
			{
				return (T)field.GetValue( target );
			}
		}
		throw new MissingFieldException( name );
	}
}

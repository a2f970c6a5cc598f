// Stand-in for the game engine's own part, which has no engine API: it runs frames (Start,
// Update, coroutines), wakes components, delivers OnApplicationPause, queues messages for the next
// frame, loads a scene's serialized fields, and destroys everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal const BindingFlags DECLARED = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public const float FRAME_TIME = 1f / 30f;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<Action> s_nextFrame = new List<Action>();
		private static double s_time;
		private static int s_frame;

		/// <summary>
		/// One frame: queued messages, then Start for new behaviours, Update, and the coroutines
		/// whose wait is over.
		/// </summary>
		public static void Frame( float deltaTime = FRAME_TIME )
		{
			s_frame++;
			s_time += deltaTime;
			Time.deltaTime = deltaTime;

			Action[] messages = s_nextFrame.ToArray();
			s_nextFrame.Clear();
			foreach( Action message in messages )
			{
				message();
			}
			foreach( MonoBehaviour behaviour in Running() )
			{
				if( !behaviour.m_started && IsRunning( behaviour ) )
				{
					behaviour.m_started = true;
					Invoke( behaviour, "Start" );
				}
			}
			foreach( MonoBehaviour behaviour in Running() )
			{
				if( behaviour.m_started && IsRunning( behaviour ) )
				{
					Invoke( behaviour, "Update" );
				}
			}
			foreach( Coroutine coroutine in s_coroutines.ToArray() )
			{
				if( !coroutine.m_stopped && s_frame >= coroutine.m_resumeFrame && s_time >= coroutine.m_resumeTime - 1e-6 )
				{
					Step( coroutine );
				}
			}
			s_coroutines.RemoveAll( c => c.m_stopped );
		}

		public static void Run( float seconds, float deltaTime = FRAME_TIME )
		{
			for( double end = s_time + seconds - 1e-6; s_time < end; )
			{
				Frame( deltaTime );
			}
		}

		public static void Pause( bool pause )
		{
			foreach( MonoBehaviour behaviour in Running().Where( IsRunning ) )
			{
				Invoke( behaviour, "OnApplicationPause", pause );
			}
		}

		/// <summary>
		/// How a plugin's message reaches the game: it runs at the start of the next frame.
		/// </summary>
		public static void NextFrame( Action message )
		{
			s_nextFrame.Add( message );
		}

		/// <summary>
		/// What loading a scene does: adds a component whose serialized fields, named as the
		/// properties of fields, are set before it wakes.
		/// </summary>
		public static T AddComponent<T>( GameObject gameObject, object fields = null ) where T : Component
		{
			T component = (T)Activator.CreateInstance( typeof( T ) );
			foreach( PropertyInfo property in fields?.GetType().GetProperties() ?? new PropertyInfo[0] )
			{
				FieldOf( typeof( T ), property.Name ).SetValue( component, property.GetValue( fields ) );
			}
			return (T)gameObject.Add( component );
		}

		public static void DestroyAll()
		{
			foreach( GameObject gameObject in s_objects.ToArray() )
			{
				DestroyTree( gameObject );
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_nextFrame.Clear();
		}

		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
		{
			Coroutine coroutine = new Coroutine { m_owner = owner, m_routine = routine };
			s_coroutines.Add( coroutine );
			Step( coroutine );
			return coroutine;
		}

		private static void Step( Coroutine coroutine )
		{
			if( coroutine.m_owner.m_destroyed || !coroutine.m_routine.MoveNext() )
			{
				coroutine.m_stopped = true;
				return;
			}
			// Only WaitForSeconds sets a delay; any other yielded value, a nested IEnumerator or
			// Coroutine included, resumes next frame, whereas Unity waits for a nested routine to
			// finish.
			WaitForSeconds wait = coroutine.m_routine.Current as WaitForSeconds;
			coroutine.m_resumeFrame = s_frame + 1;
			coroutine.m_resumeTime = s_time + ( wait != null ? wait.m_seconds : 0f );
		}

		internal static void Wake( Component component )
		{
			if( component.m_awake )
			{
				return;
			}
			component.m_awake = true;
			if( component is MonoBehaviour behaviour )
			{
				FillSerializedFields( behaviour );
				s_behaviours.Add( behaviour );
				Invoke( behaviour, "Awake" );
			}
		}

		internal static void WakeTree( GameObject gameObject )
		{
			if( !gameObject.activeInHierarchy )
			{
				return;
			}
			foreach( Component component in gameObject.m_components.ToArray() )
			{
				Wake( component );
			}
			foreach( Transform child in gameObject.transform.m_children.ToArray() )
			{
				WakeTree( child.gameObject );
			}
		}

		internal static void StopTree( GameObject gameObject )
		{
			foreach( Coroutine coroutine in s_coroutines.Where( c => c.m_owner.gameObject == gameObject ) )
			{
				coroutine.m_stopped = true;
			}
			foreach( Transform child in gameObject.transform.m_children )
			{
				StopTree( child.gameObject );
			}
		}

		internal static void DestroyTree( GameObject gameObject )
		{
			if( gameObject.m_destroyed )
			{
				return;
			}
			gameObject.m_destroyed = true;
			foreach( Component component in gameObject.m_components.ToArray() )
			{
				DestroyComponent( component );
			}
			foreach( Transform child in gameObject.transform.m_children.ToArray() )
			{
				DestroyTree( child.gameObject );
			}
			gameObject.transform.parent?.m_children.Remove( gameObject.transform );
			s_objects.Remove( gameObject );
		}

		internal static void DestroyComponent( Component component )
		{
			if( component is MonoBehaviour behaviour && behaviour.m_awake && !behaviour.m_destroyed )
			{
				foreach( Coroutine coroutine in s_coroutines.Where( c => c.m_owner == behaviour ) )
				{
					coroutine.m_stopped = true;
				}
				Invoke( behaviour, "OnDestroy" );
				s_behaviours.Remove( behaviour );
			}
			component.m_destroyed = true;
		}

		/// <summary>
		/// Calls a method by name, private ones and those of base classes too, as the engine
		/// does; returns whether there was one.
		/// </summary>
		internal static bool Invoke( MonoBehaviour target, string methodName, object value = null )
		{
			for( Type t = target.GetType(); t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				MethodInfo method = t.GetMethods( DECLARED ).FirstOrDefault( m => m.Name == methodName && m.GetParameters().Length <= 1 );
				if( method != null )
				{
					try
					{
						method.Invoke( target, method.GetParameters().Length == 0 ? null : new[] { value } );
					}
					catch( TargetInvocationException e )
					{
						// The exception leaves Frame and skips the rest of it; Unity instead logs
						// an exception from a message method and carries on.
						ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
					}
					return true;
				}
			}
			return false;
		}

		private static MonoBehaviour[] Running()
		{
			return s_behaviours.ToArray();
		}

		private static bool IsRunning( MonoBehaviour behaviour )
		{
			return !behaviour.m_destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		private static FieldInfo FieldOf( Type type, string name )
		{
			for( Type t = type; t != null; t = t.BaseType )
			{
				FieldInfo field = t.GetField( name, DECLARED );
				if( field != null )
				{
					return field;
				}
			}
			throw new MissingFieldException( type.Name, name );
		}

		/// <summary>
		/// What a scene leaves in unset serialized fields: a blank child object for engine view
		/// types (missing art), empty arrays and lists. The game's own types stay unset.
		/// </summary>
		private static void FillSerializedFields( MonoBehaviour behaviour )
		{
			for( Type t = behaviour.GetType(); t != typeof( MonoBehaviour ); t = t.BaseType )
			{
				foreach( FieldInfo field in t.GetFields( DECLARED ) )
				{
					Type type = field.FieldType;
					if( !( field.IsPublic || field.IsDefined( typeof( SerializeField ) ) ) || field.GetValue( behaviour ) != null )
					{
						continue;
					}
					if( type.IsArray )
					{
						field.SetValue( behaviour, Array.CreateInstance( type.GetElementType(), 0 ) );
					}
					else if( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) )
					{
						field.SetValue( behaviour, Activator.CreateInstance( type ) );
					}
					else if( type == typeof( GameObject ) || ( typeof( Component ).IsAssignableFrom( type ) && type.Assembly == typeof( Object ).Assembly ) )
					{
						// Unity leaves an unassigned reference field null; here it gets a blank
						// child named after the field, holding a new component when the field's
						// type is one.
						GameObject blank = new GameObject( field.Name );
						blank.transform.parent = behaviour.transform;
						field.SetValue( behaviour, type == typeof( GameObject ) ? (object)blank : blank.AddComponent( type ) );
					}
				}
			}
		}
	}
}

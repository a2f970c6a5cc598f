// Stand-in for the engine's Java bridge (UnityEngine.AndroidJavaObject): there is no Java here,
// so a call reaches the C# stand-in whose full type name is the Java class name (see stubs/Plugin).
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly object m_instance;

		public AndroidJavaObject( string className )
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select( a => a.GetType( className ) ).First( t => t != null );
			m_instance = Activator.CreateInstance( type );
		}

		public void Call( string methodName, params object[] args )
		{
			m_instance.GetType().GetMethod( methodName ).Invoke( m_instance, args );
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass( string className ) : base( className )
		{
		}
	}
}

// Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
// transforms and behaviours, with only the members the game calls. Engine.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_destroyed;

		/// <summary>
		/// False when null or destroyed, as the engine's objects convert.
		/// </summary>
		public static implicit operator bool( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.m_destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			return ( !a || !b ) ? ( !a && !b ) : ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		public override bool Equals( object o ) { return base.Equals( o ); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static GameObject Instantiate( GameObject original, Transform parent )
		{
			GameObject copy = original.Clone();
			copy.transform.parent = parent;
			copy.SetActive( original.activeSelf );
			return copy;
		}

		public static void Destroy( Object o )
		{
			if( o is GameObject gameObject )
			{
				Engine.DestroyTree( gameObject );
			}
			else if( o is Component component )
			{
				Engine.DestroyComponent( component );
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Only components of active objects are found, as in the engine.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Engine.s_objects.Where( g => !g.m_destroyed && g.activeInHierarchy ).SelectMany( g => g.m_components.OfType<T>() ).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		public Transform transform { get; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public GameObject( string name = "GameObject" )
		{
			this.name = name;
			transform = new Transform();
			Add( transform );
			Engine.s_objects.Add( this );
		}

		/// <summary>
		/// Activating wakes the components that have not woken yet; deactivating stops coroutines.
		/// </summary>
		public void SetActive( bool value )
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if( !wasActive && activeInHierarchy )
			{
				Engine.WakeTree( this );
			}
			else if( wasActive && !value )
			{
				Engine.StopTree( this );
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		public Component AddComponent( Type type )
		{
			return Add( (Component)Activator.CreateInstance( type ) );
		}

		internal Component Add( Component component )
		{
			component.gameObject = this;
			m_components.Add( component );
			if( activeInHierarchy )
			{
				Engine.Wake( component );
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return m_components.OfType<T>().FirstOrDefault();
		}

		public static GameObject Find( string name )
		{
			return Engine.s_objects.FirstOrDefault( g => !g.m_destroyed && g.activeInHierarchy && g.name == name );
		}

		/// <summary>
		/// Calls the named method, private ones too, on every behaviour of this object; one that
		/// takes a parameter gets value. No receiver is an error, as in the engine.
		/// </summary>
		public void SendMessage( string methodName, object value = null )
		{
			bool received = false;
			foreach( MonoBehaviour behaviour in m_components.OfType<MonoBehaviour>().ToArray() )
			{
				received |= Engine.Invoke( behaviour, methodName, value );
			}
			if( !received )
			{
				throw new MissingMethodException( "SendMessage " + methodName + " has no receiver on " + name );
			}
		}

		internal GameObject Clone()
		{
			GameObject copy = new GameObject( name + "(Clone)" );
			copy.activeSelf = false;
			foreach( Component component in m_components.Where( c => !( c is Transform ) ) )
			{
				Component clone = (Component)Activator.CreateInstance( component.GetType() );
				for( Type t = component.GetType(); t != typeof( Component ); t = t.BaseType )
				{
					foreach( var field in t.GetFields( Engine.DECLARED ) )
					{
						field.SetValue( clone, field.GetValue( component ) );
					}
				}
				clone.m_awake = false;
				if( clone is MonoBehaviour behaviour )
				{
					behaviour.m_started = false;
				}
				copy.Add( clone );
			}
			foreach( Transform child in transform.m_children )
			{
				Instantiate( child.gameObject, copy.transform );
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool m_awake;

		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		/// <summary>
		/// Moving an object under an active parent wakes it, as in the engine.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				m_parent?.m_children.Remove( this );
				m_parent = value;
				m_parent?.m_children.Add( this );
				if( !wasActive && gameObject.activeInHierarchy )
				{
					Engine.WakeTree( gameObject );
				}
			}
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild( int index )
		{
			return m_children[index];
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		/// <summary>
		/// Runs the routine to its first yield now; Engine resumes it later.
		/// </summary>
		public Coroutine StartCoroutine( IEnumerator routine )
		{
			return Engine.StartCoroutine( this, routine );
		}

		public void StopCoroutine( Coroutine coroutine )
		{
			if( coroutine != null )
			{
				coroutine.m_stopped = true;
			}
		}
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal double m_resumeTime;
		internal int m_resumeFrame;
		internal bool m_stopped;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_seconds;

		public WaitForSeconds( float seconds )
		{
			m_seconds = seconds;
		}
	}
}

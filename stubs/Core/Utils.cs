// Stand-in for the company framework's utilities (Core.Utils): singletons, the base behaviour
// and the save data kept in PlayerPrefs.
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Instance is the live one, or a new object holding it; Init runs once for it.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T s_instance;

		public static T Instance
		{
			get
			{
				if( !s_instance )
				{
					s_instance = FindObjectOfType<T>() ?? new GameObject( typeof( T ).Name ).AddComponent<T>();
					s_instance.Init();
				}
				return s_instance;
			}
		}

		protected virtual void Init()
		{
		}
	}

	public class BaseBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}

	public class SaveDataManager : MonoSingleton<SaveDataManager>
	{
		public static string GetString( string key, string defaultValue = "" )
		{
			return PlayerPrefs.GetString( key, defaultValue );
		}

		public static void SetString( string key, string value )
		{
			PlayerPrefs.SetString( key, value );
		}

		public static int GetInt( string key, int defaultValue = 0 )
		{
			return PlayerPrefs.GetInt( key, defaultValue );
		}

		public static void SetInt( string key, int value )
		{
			PlayerPrefs.SetInt( key, value );
		}

		public static int GetInt( string prefix, int id, int defaultValue )
		{
			return GetInt( prefix + id, defaultValue );
		}

		public static void SetInt( string prefix, int id, int value )
		{
			SetInt( prefix + id, value );
		}

		public static void SetBool( string key, bool value )
		{
			SetInt( key, value ? 1 : 0 );
		}

		/// <summary>
		/// PlayerPrefs already holds every value.
		/// </summary>
		public void Save( bool immediate )
		{
		}
	}
}

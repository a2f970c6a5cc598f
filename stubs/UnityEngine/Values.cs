// Stand-in for the game engine's value types, static services and assets (UnityEngine): only
// the members the game calls, with the engine's behaviour.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	[AttributeUsage( AttributeTargets.Field )]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute( string header )
		{
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>
		/// This is a player build, never the editor.
		/// </summary>
		public static bool isEditor
		{
			get { return false; }
		}

		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Mathf
	{
		public static int Clamp( int value, int min, int max )
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>
		/// Halves round to the even integer, as the engine's does.
		/// </summary>
		public static int RoundToInt( float f )
		{
			return (int)Math.Round( f );
		}
	}

	public static class Random
	{
		private static readonly System.Random s_random = new System.Random();

		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range( int min, int max )
		{
			return min < max ? s_random.Next( min, max ) : min;
		}

		public static float value
		{
			get { return (float)s_random.NextDouble(); }
		}
	}

	public static class Debug
	{
		public static void Log( object message )
		{
			Console.WriteLine( message );
		}
	}

	/// <summary>
	/// Public fields only, as the engine's serializer; reading over an object replaces its lists.
	/// </summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings SETTINGS = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

		public static string ToJson( object obj )
		{
			return JsonConvert.SerializeObject( obj, SETTINGS );
		}

		public static T FromJson<T>( string json )
		{
			return JsonConvert.DeserializeObject<T>( json, SETTINGS );
		}

		public static void FromJsonOverwrite( string json, object objectToOverwrite )
		{
			JsonConvert.PopulateObject( json, objectToOverwrite, SETTINGS );
		}
	}

	/// <summary>
	/// Kept in memory for the program's run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt( string key, int defaultValue = 0 )
		{
			return s_values.TryGetValue( key, out object value ) && value is int i ? i : defaultValue;
		}

		public static void SetInt( string key, int value )
		{
			s_values[key] = value;
		}

		public static string GetString( string key, string defaultValue = "" )
		{
			return s_values.TryGetValue( key, out object value ) && value is string s ? s : defaultValue;
		}

		public static void SetString( string key, string value )
		{
			s_values[key] = value;
		}

		public static void DeleteAll()
		{
			s_values.Clear();
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color( float r, float g, float b, float a = 1f )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Animator : Behaviour
	{
	}

	public class TextAsset : Object
	{
		public string text { get; }

		public TextAsset( string text )
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Reads Resources/path.json beside the program; null when there is none.
		/// </summary>
		public static T Load<T>( string path ) where T : Object
		{
			string file = Path.Combine( AppContext.BaseDirectory, "Resources", path + ".json" );
			return File.Exists( file ) ? new TextAsset( File.ReadAllText( file ) ) as T : null;
		}
	}
}

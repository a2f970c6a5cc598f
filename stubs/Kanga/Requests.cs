// Stand-in for the company framework's request layer (KangaRequests). The game's server is not
// rebuilt: Server answers at once, inside QueueRequest, each endpoint from the JSON document
// Server/<endpoint>.json beside the program, and keeps in memory the answers of requests marked
// cacheToDisk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Core.Utils;
using Kanga;
using Newtonsoft.Json.Linq;

namespace KangaRequests
{
	public class RequestData
	{
		public readonly Hashtable args = new Hashtable();
	}

	public class Request
	{
		public string method;
		public string endpoint;
		public bool cacheToDisk;
		public CacheSearchCriteria hitCacheSearch;
		public readonly RequestData requestData = new RequestData();
	}

	public class BaseOptions
	{
		public string requestGroupId;
		public int cacheTimeOut;

		/// <summary>
		/// The base options add no arguments of their own.
		/// </summary>
		public void UpdateArgs( Hashtable args )
		{
		}
	}

	/// <summary>
	/// A kept answer is found by the type of document it holds.
	/// </summary>
	public class CacheSearchCriteria
	{
		public Type type;
		public bool includeInServerResponse;
	}

	public class ResponseObjectHandler
	{
		private readonly string m_json;

		public ResponseObjectHandler( string json )
		{
			m_json = json;
		}

		public T GetObject<T>() where T : ServerObjectBase, new()
		{
			T serverObject = new T();
			serverObject.Fill( JObject.Parse( m_json ) );
			return serverObject;
		}
	}

	public class Server : MonoSingleton<Server>
	{
		public string m_documentsFolder = Path.Combine( AppContext.BaseDirectory, "Server" );

		private readonly Dictionary<Type, string> m_kept = new Dictionary<Type, string>();

		/// <summary>
		/// A kept copy goes to cacheCallback first, then the fresh answer to successCallback; an
		/// endpoint with no document goes to errorCallback.
		/// </summary>
		public void QueueRequest( Request request, string requestGroupId, Action<Hashtable> errorCallback, Action<ResponseObjectHandler> successCallback, Action<ResponseObjectHandler> cacheCallback, int cacheTimeOut )
		{
			Type cacheType = request.hitCacheSearch?.type;
			if( cacheType != null && m_kept.TryGetValue( cacheType, out string kept ) )
			{
				cacheCallback( new ResponseObjectHandler( kept ) );
			}
			string json = ReadDocument( request.endpoint );
			if( json == null )
			{
				errorCallback( new Hashtable { { "error", "unknown endpoint " + request.endpoint } } );
				return;
			}
			if( request.cacheToDisk && cacheType != null )
			{
				m_kept[cacheType] = json;
			}
			successCallback( new ResponseObjectHandler( json ) );
		}

		internal string ReadDocument( string endpoint )
		{
			string file = Path.Combine( m_documentsFolder, endpoint + ".json" );
			return File.Exists( file ) ? File.ReadAllText( file ) : null;
		}
	}
}

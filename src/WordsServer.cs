/*
 * Fetches word packs through WordsRequest and passes each outcome to the IDelegate given at
 * construction: cached data, fresh server data, or failure. The cache search looks for a WordPacks
 * object and leaves it out of the server response. Each callback logs under the network category,
 * then calls the matching delegate method; error details are not forwarded.
 */
using Core.Debugging;
using Core.Utils;
using DrawItServerObject;
using Kanga;
using KangaRequests;
using System.Collections;
using UnityEngine;


public class WordsServer : BaseServer
{
	public interface IDelegate
	{
		void GetWordsCacheSuccess( ResponseObjectHandler objHandler );
		void GetWordsSuccess( ResponseObjectHandler objHandler );
		void GetWordsFail();
	}

	private IDelegate m_delegate;

	//Constructor
	public WordsServer( IDelegate myDelegate )
		: base( myDelegate as RequestBaseBehaviour )
	{
		m_delegate = myDelegate;
	}

	public void GetWords( int cacheTime = 0 )
	{
		CacheSearchCriteria criteria = new CacheSearchCriteria();
		criteria.type = typeof( WordPacks );
		criteria.includeInServerResponse = false;

		WordsRequest.GetWordPacks( new BaseOptions(), criteria, GetWordsFailCallback, GetWordsSuccessCallback, GetWordsCacheCallback );
	}

			
	private void GetWordsCacheCallback( ResponseObjectHandler objHandler )
	{
		Debugger.Log( "GetWordsCacheCallback", Debugger.Severity.MESSAGE, Debugger.Category.NETWORK );
		m_delegate.GetWordsCacheSuccess( objHandler );
	}
	
	private void GetWordsSuccessCallback( ResponseObjectHandler objHandler )
	{
		Debugger.Log( "GetWordsSuccessCallback", Debugger.Severity.MESSAGE, Debugger.Category.NETWORK );
		m_delegate.GetWordsSuccess( objHandler );
	}
	
	private void GetWordsFailCallback( Hashtable errorTable )
	{
		Debugger.Log( "GetWordsFailCallback", Debugger.Severity.MESSAGE, Debugger.Category.NETWORK );
		m_delegate.GetWordsFail();
	}

}

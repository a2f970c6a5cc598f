/*
 * Describes the word-pack document sent by the server and the GET request that fetches it.
 * WordPacks maps the "packs" key to an array of Pack, and each Pack maps name, inventory_item_code
 * and constant_ids onto its fields. GetWordPacks builds a disk-cached GET request to
 * drawit/template, lets the options add arguments, then queues it on Server with error, success
 * and cache callbacks.
 */
using Core.Debugging;
using Core.Utils;
using DrawItServerObject;
using Kanga;
using KangaRequests;
using System;
using UnityEngine;

namespace DrawItServerObject
{
	[System.Serializable]
	public class WordPacks : ServerObjectDocument
	{
		public Pack[] packs;

		public WordPacks(){}


		protected override void AddMappings()
		{
			base.AddMappings();

			AddMapping<Pack[]>("packs",                                () => packs);
		}

		[System.Serializable]
		public class Pack : ServerObjectBase
		{
			public string name;
			public string inventoryItemCode;
			public string[] constantNames;

			public Pack(){}


			protected override void AddMappings()
			{
				AddMapping<string>           ("name",                     () => name);
				AddMapping<string>           ("inventory_item_code",      () => inventoryItemCode);
				// The server key constant_ids fills the field constantNames.
				AddMapping<string[]>         ("constant_ids",             () => constantNames);
			}
		}
	}

}
public static class WordsRequest
{
	
	public static void GetWordPacks( BaseOptions options, CacheSearchCriteria      cacheSearchHit, System.Action<System.Collections.Hashtable> errorCallback, System.Action<ResponseObjectHandler> successCallback, System.Action<ResponseObjectHandler> cacheCallback )
	{
		Request request = new Request()
		{
			method = "GET",
			endpoint = "drawit/template",
			cacheToDisk = true,
			hitCacheSearch = cacheSearchHit,
		};


		options.UpdateArgs( request.requestData.args );
		// The group id from the options is passed along with the queued request.
		string requestGroupId = options.requestGroupId;

		Server.Instance.QueueRequest( request, requestGroupId, errorCallback, successCallback, cacheCallback, options.cacheTimeOut );
	}
	
}

// Stand-in for the company framework's store and server objects (Kanga, Kanga.Market,
// KangaObjects): the bank keeps balances in the save data, the inventory reads the item catalogue
// document, and server objects fill their fields from JSON through their mappings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Core.Events;
using Core.Utils;
using KangaObjects;
using KangaRequests;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Kanga
{
	public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
	{
		/// <summary>
		/// Changes the balance by amount and sends the new balance.
		/// </summary>
		public void DoBankTransaction( string currency, int amount, string reason )
		{
			int balance = Market.BankManager.Instance.GetCurrencyBalance( currency ) + amount;
			Market.BankManager.Instance.SetCurrencyBalance( currency, balance );
			CurrencyEvents.SendCurrencyUpdated( balance );
		}
	}

	/// <summary>
	/// Fills the fields named by AddMappings from the JSON keys, nested server objects and arrays
	/// of them included.
	/// </summary>
	public abstract class ServerObjectBase
	{
		private Dictionary<string, FieldInfo> m_mappings;

		protected virtual void AddMappings()
		{
		}

		protected void AddMapping<T>( string key, Expression<Func<T>> field )
		{
			m_mappings[key] = (FieldInfo)( (MemberExpression)field.Body ).Member;
		}

		public void Fill( JObject json )
		{
			m_mappings = new Dictionary<string, FieldInfo>();
			AddMappings();
			foreach( KeyValuePair<string, FieldInfo> mapping in m_mappings )
			{
				JToken token = json[mapping.Key];
				if( token != null )
				{
					mapping.Value.SetValue( this, Read( token, mapping.Value.FieldType ) );
				}
			}
		}

		private static object Read( JToken token, Type type )
		{
			if( type.IsArray && typeof( ServerObjectBase ).IsAssignableFrom( type.GetElementType() ) )
			{
				Array array = Array.CreateInstance( type.GetElementType(), token.Count() );
				for( int i = 0; i < array.Length; i++ )
				{
					array.SetValue( Read( token[i], type.GetElementType() ), i );
				}
				return array;
			}
			if( typeof( ServerObjectBase ).IsAssignableFrom( type ) )
			{
				ServerObjectBase serverObject = (ServerObjectBase)Activator.CreateInstance( type );
				serverObject.Fill( (JObject)token );
				return serverObject;
			}
			return token.ToObject( type );
		}
	}

	public abstract class ServerObjectDocument : ServerObjectBase
	{
	}

	public class RequestBaseBehaviour : MonoBehaviour
	{
	}

	public class BaseServer
	{
		/// <summary>
		/// The behaviour whose requests these are; may be null.
		/// </summary>
		protected readonly RequestBaseBehaviour m_owner;

		public BaseServer( RequestBaseBehaviour owner )
		{
			m_owner = owner;
		}
	}
}

namespace Kanga.Market
{
	public class BankManager : MonoSingleton<BankManager>
	{
		public int GetCurrencyBalance( string currency )
		{
			return SaveDataManager.GetInt( "BANK_" + currency );
		}

		internal void SetCurrencyBalance( string currency, int balance )
		{
			SaveDataManager.SetInt( "BANK_" + currency, balance );
		}
	}

	/// <summary>
	/// The store's items and rarities, from the server's catalogue document.
	/// </summary>
	public class InventoryItemManager : MonoSingleton<InventoryItemManager>
	{
		private Catalogue m_catalogue;

		protected override void Init()
		{
			m_catalogue = JsonUtility.FromJson<Catalogue>( Server.Instance.ReadDocument( "catalogue" ) );
		}

		public InventoryItem GetInventoryItem( string clientID )
		{
			return m_catalogue.items.FirstOrDefault( i => i.clientID == clientID );
		}

		public List<InventoryItem> GetInventoryItemsByCategory( string category )
		{
			return m_catalogue.items.Where( i => i.category == category ).ToList();
		}

		public InventoryItemRarity GetInventoryItemRarietyWithID( string id )
		{
			return m_catalogue.rarities.First( r => r.id == id );
		}

		private class Catalogue
		{
			public InventoryItem[] items;
			public InventoryItemRarity[] rarities;
		}
	}
}

namespace KangaObjects
{
	public class InventoryItem
	{
		public string clientID;
		public string category;
		public string itemRarityID;
	}

	public class InventoryItemRarity
	{
		public string id;
		public float weight;
	}
}

using System.Collections.Generic;
using Core.Utils;
using Kanga.Market;
using UnityEngine;

public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
{
	private readonly Dictionary<string, ScriptableObject> m_themes = new Dictionary<string, ScriptableObject>();

	/// <summary>
	/// A character item's theme, made once an item; other items have none.
	/// </summary>
	public ScriptableObject GetItemInformation( string clientID )
	{
		if( !m_themes.ContainsKey( clientID ) )
		{
			bool isCharacter = InventoryItemManager.Instance.GetInventoryItem( clientID )?.category == "characters";
			m_themes[clientID] = isCharacter ? new CharacterThemeAccessor { name = clientID } : null;
		}
		return m_themes[clientID];
	}
}

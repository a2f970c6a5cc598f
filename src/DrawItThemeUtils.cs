using Core.Utils;
using Kanga.Market;

public class DrawItThemeUtils : MonoSingleton<DrawItThemeUtils>
{
	/// <summary>
	/// Nothing here equips another character, so the catalogue's first one is equipped.
	/// </summary>
	public CharacterThemeAccessor GetCurrentlyEquippedCharacter()
	{
		string clientID = InventoryItemManager.Instance.GetInventoryItemsByCategory( "characters" )[0].clientID;
		return InventoryItemThemeManager.Instance.GetItemInformation( clientID ) as CharacterThemeAccessor;
	}
}

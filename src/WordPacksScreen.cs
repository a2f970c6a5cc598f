using System.Linq;
using Kanga.Market;

public class WordPacksScreen : UI.Screen
{
	/// <summary>
	/// A pack is owned when the player's bank holds its inventory item.
	/// </summary>
	public static void GetWordPacksOwnedAndTotal( ref int owned, ref int total )
	{
		DrawItServerObject.WordPacks.Pack[] packs = WordsManager.Instance.GetPacks();
		total = packs.Length;
		owned = packs.Count( p => BankManager.Instance.GetCurrencyBalance( p.inventoryItemCode ) > 0 );
	}
}

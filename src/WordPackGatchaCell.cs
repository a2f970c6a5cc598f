/*
 * Fills one cell for a word pack from an inventory item code. It looks up the pack and its
 * accessor to get the texture and localised name. It then checks the inventory item's rarity ID to
 * choose between the standard and special object sets and between the common and rare background
 * colours.
 */
using UnityEngine;
using UnityEngine.UI;
using DrawItServerObject;
using Core.Utils;
using Kanga.Market;
using Core.Localisation;

public class WordPackGatchaCell : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.RawImage m_rawImagePack;

	[SerializeField]
	private Text m_namePack;

	[SerializeField]
	private Image m_backgroundImage;

	[SerializeField]
	private GameObject[] m_standardObjects;

	[SerializeField]
	private GameObject[] m_specialObjects;

	public void Configure(string invItemCode, Color commonColor, Color rareColor)
	{
		// The item code doubles as the pack lookup key, and the pack's name then finds the
		// accessor that holds the display data.
		WordPacks.Pack containedPack = MonoSingleton<WordsManager>.Instance.GetPack (invItemCode);
		WordPackAccessor containedPackAccessor = MonoSingleton<WordsManager>.Instance.GetPackAccessor (containedPack.name);

		m_rawImagePack.texture = containedPackAccessor.displayTexture;
		m_rawImagePack.SetNativeSize ();
		m_namePack.text = TextManager.Get (containedPackAccessor.localeKey);

		KangaObjects.InventoryItem containedItem = MonoSingleton<InventoryItemManager>.Instance.GetInventoryItem (invItemCode);

		// Only this exact rarity ID counts as special; any other value takes the standard branch.
		if (containedItem.itemRarityID == "drawit_item_rarity_special_pack") 
		{
			ChangeGameObjectActiveStates (m_standardObjects, false);
			ChangeGameObjectActiveStates (m_specialObjects, true);
			m_backgroundImage.color = rareColor;
		} 
		else 
		{
			ChangeGameObjectActiveStates (m_standardObjects, true);
			ChangeGameObjectActiveStates (m_specialObjects, false);
			m_backgroundImage.color = commonColor;
		}

	}

	/// <summary>
	/// Applies one active state to each object in the array.
	/// </summary>
	private void ChangeGameObjectActiveStates(GameObject[] gameObjects, bool active)
	{
		foreach (GameObject gameObject in gameObjects) 
		{
			gameObject.SetActive (active);
		}
	}

	/// <summary>
	/// Returns the colour set by Configure, or the image's scene colour if Configure has not been
	/// called.
	/// </summary>
	public Color GetBackgroundColor()
	{
		return m_backgroundImage.color;
	}
}

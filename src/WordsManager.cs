/*
 * At Init the words resource is parsed once into the words and packs looked up by name.
 * WordsServer is then asked for the server's packs. The cache callback and the success callback
 * each replace the packs held, so whichever runs last wins. GetPacks and GetPack read m_wordPacks,
 * which stays null until one of those callbacks has run.
 */
using System;
using System.Linq;
using Core.Utils;
using DrawItServerObject;
using KangaRequests;
using UnityEngine;

/// <summary>
/// Holds the word packs from the server and the words and packs of the game's words file.
/// </summary>
public class WordsManager : MonoSingleton<WordsManager>, WordsServer.IDelegate
{
	private WordsData m_wordsData;
	private WordPacks m_wordPacks;

	protected override void Init()
	{
		m_wordsData = JsonUtility.FromJson<WordsData>( Resources.Load<TextAsset>( "words" ).text );
		new WordsServer( this ).GetWords();
	}

	public void GetWordsCacheSuccess( ResponseObjectHandler objHandler )
	{
		m_wordPacks = objHandler.GetObject<WordPacks>();
	}

	public void GetWordsSuccess( ResponseObjectHandler objHandler )
	{
		m_wordPacks = objHandler.GetObject<WordPacks>();
	}

	/// <summary>
	/// The packs already held stay.
	/// </summary>
	public void GetWordsFail()
	{
	}

	public WordPacks.Pack[] GetPacks()
	{
		return m_wordPacks.packs;
	}

	public WordPacks.Pack GetPack( string inventoryItemCode )
	{
		// FirstOrDefault returns null when no pack has the code, and the first match when several
		// do.
		return m_wordPacks.packs.FirstOrDefault( p => p.inventoryItemCode == inventoryItemCode );
	}

	public WordPackAccessor GetPackAccessor( string name )
	{
		return m_wordsData.packs.FirstOrDefault( p => p.name == name );
	}

	public WordAccessor GetWordAccessor( string name )
	{
		// Returns null for an unknown name.
		return m_wordsData.words.FirstOrDefault( w => w.name == name );
	}

	[Serializable]
	private class WordsData
	{
		public WordAccessor[] words;
		public WordPackAccessor[] packs;
	}
}

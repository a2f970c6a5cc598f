/*
 * Checks word packs: the packs and words WordsManager holds after its download, the order of cache
 * and fresh callbacks on a WordsServer request, failure with the held packs kept, and the pack
 * cell's look by rarity. Recorder logs each callback it gets, in order.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KangaRequests;
using UnityEngine;
using Xunit;

/// <summary>
/// Word packs: the server download into WordsManager, its cache and failure paths, the pack cells.
/// </summary>
public class WordPackTests : EngineTest
{
	private class Recorder : WordsServer.IDelegate
	{
		public readonly List<string> m_calls = new List<string>();
		public void GetWordsCacheSuccess( ResponseObjectHandler h ) { m_calls.Add( "cache" ); }
		public void GetWordsSuccess( ResponseObjectHandler h ) { m_calls.Add( "fresh" ); }
		public void GetWordsFail() { m_calls.Add( "fail" ); }
	}

	[Fact]
	public void DownloadFillsThePacksFromTheJsonKeysAndTheRibbonWords()
	{
		// Pack names come from the JSON keys, and each item code adds the pack_ prefix. Owning one
		// pack counts as 1 owned of 2.
		DrawItServerObject.WordPacks.Pack[] packs = WordsManager.Instance.GetPacks();
		Assert.Equal( new[] { "shapes", "lines" }, packs.Select( p => p.name ) );
		Assert.Equal( new[] { "pack_shapes", "pack_lines" }, packs.Select( p => p.inventoryItemCode ) );
		Assert.Equal( new[] { "cross", "line" }, WordsManager.Instance.GetPack( "pack_lines" ).constantNames );
		Assert.Equal( "triangle", DrawingDataParse.Instance.GetWordPair( 1 ).word1 );

		Give( "pack_lines", 1 );
		int owned = 0, total = 0;
		WordPacksScreen.GetWordPacksOwnedAndTotal( ref owned, ref total );
		Assert.Equal( 1, owned );
		Assert.Equal( 2, total );
	}

	[Fact]
	public void ASecondRequestGetsTheKeptCopyBeforeTheFreshOne()
	{
		Recorder recorder = new Recorder();
		// The first request gets only a fresh response. The second gets the copy kept from the
		// first and then a fresh one.
		new WordsServer( recorder ).GetWords();
		new WordsServer( recorder ).GetWords();
		Assert.Equal( new[] { "fresh", "cache", "fresh" }, recorder.m_calls );
	}

	[Fact]
	public void AnUnknownEndpointFailsAndThePacksHeldStay()
	{
		WordsManager.Instance.GetPacks();
		// With the documents folder pointed at an empty temporary directory, the request fails.
		// WordsManager's own request fails too, but the packs loaded before it stay. The directory
		// is deleted before the asserts, so a failing assert doesn't leave it behind.
		DirectoryInfo empty = Directory.CreateTempSubdirectory();
		Server.Instance.m_documentsFolder = empty.FullName;
		Recorder recorder = new Recorder();
		new WordsServer( recorder ).GetWords();
		new WordsServer( WordsManager.Instance ).GetWords();
		empty.Delete();
		Assert.Equal( "fail", recorder.m_calls.Last() );
		Assert.Equal( new[] { "shapes", "lines" }, WordsManager.Instance.GetPacks().Select( p => p.name ) );
	}

	[Fact]
	public void TheCellShowsThePackWithTheLookOfItsRarity()
	{
		GameObject standard = new GameObject( "Standard" ), special = new GameObject( "Special" );
		WordPackGatchaCell cell = Engine.AddComponent<WordPackGatchaCell>( new GameObject( "Cell" ), new { m_standardObjects = new[] { standard }, m_specialObjects = new[] { special } } );
		Color common = new Color( 1, 1, 1 ), rare = new Color( 1, 0, 0 );

		// The lines pack shows the special objects and the rare colour, and the shapes pack shows
		// the standard objects and the common colour.
		cell.Configure( "pack_lines", common, rare );
		Assert.Equal( "Lines", Field<UnityEngine.UI.Text>( cell, "m_namePack" ).text );
		Assert.Same( WordsManager.Instance.GetPackAccessor( "lines" ).displayTexture, Field<UnityEngine.UI.RawImage>( cell, "m_rawImagePack" ).texture );
		Assert.True( special.activeSelf && !standard.activeSelf );
		Assert.Equal( rare, cell.GetBackgroundColor() );

		cell.Configure( "pack_shapes", common, rare );
		Assert.Equal( "Shapes", Field<UnityEngine.UI.Text>( cell, "m_namePack" ).text );
		Assert.True( standard.activeSelf && !special.activeSelf );
		Assert.Equal( common, cell.GetBackgroundColor() );
	}
}

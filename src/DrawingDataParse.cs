using System.Linq;
using Core.Utils;

public class DrawingDataParse : MonoSingleton<DrawingDataParse>
{
	public struct WordPair
	{
		public string word1;
		public string word2;
	}

	/// <summary>
	/// Pair index holds words 2 × index and 2 × index + 1 of the packs' words, wrapping round, so
	/// its two words differ whenever the packs hold two or more.
	/// </summary>
	public WordPair GetWordPair( int index )
	{
		string[] words = WordsManager.Instance.GetPacks().SelectMany( p => p.constantNames ).Distinct().ToArray();
		return new WordPair { word1 = words[( 2 * index ) % words.Length], word2 = words[( 2 * index + 1 ) % words.Length] };
	}
}

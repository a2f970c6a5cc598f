/*
 * Each step leaves state that the next one reads, so the calls run in the order a player would
 * meet them. The steps work through three things: GameScene calls for touches and clip events,
 * Engine.Run or Engine.Frame to let time pass, and singletons such as BankManager, XPManager and
 * DrawItScreenManager. Private fields are read by reflection only where a value has no public
 * field to read. Everything printed comes from UI texts or those singletons, read after the step
 * that changes them.
 */
using System;
using System.Linq;
using Core.Utils;
using Kanga;
using Kanga.Market;
using Core.XP;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: the plugin's connector, the tutorial on a first run, then
/// one round, with frames run and clip events fired here, and prints what the player sees.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// The classifier plugin sends its results to this object, so it must exist before the
		// first drawing is processed.
		GameScene.CreateConnector();

		if( !TutorialManager.IsTutorialCompleted() )
		{
			TutorialScreen tutorial = GameScene.CreateTutorial();
			Engine.Frame();
			Console.WriteLine( "Tutorial: Play enabled: " + PlayButton( tutorial ).interactable );
			// Runs one UIAnimator clip's length of frames between the two reads of the Play
			// button's interactable flag.
			Engine.Run( UI.UIAnimator.CLIP_LENGTH );
			Console.WriteLine( "Tutorial video ended: Play enabled: " + PlayButton( tutorial ).interactable );
			tutorial.OnPlayPressed();
			Console.WriteLine( "Play pressed: tutorial completed: " + TutorialManager.IsTutorialCompleted() + ", screen: " + DrawItScreenManager.CurrentScreen );
		}

		// What the finding-players screen would set.
		SaveDataManager.SetString( "PLAYER_NAME", "You" );
		GameScores.ai1Name = "Ada";
		GameScores.ai2Name = "Bo";
		GameScores.ai3Name = "Cy";
		// Puts one skip in the bank before the round, so the later Skip press has a balance to
		// spend, printed before and after.
		MutationHistoryManager.Instance.DoBankTransaction( "skip", 1, "starting_skip" );

		GameScene scene = GameScene.Build();
		scene.PlayIntro();
		Console.WriteLine( "Ribbon: " + Words( scene ) );

		// Draw indexes SHAPES by this word, so it must be one of the five shape keys or a
		// KeyNotFoundException is thrown.
		string word = DrawingDataParse.Instance.GetWordPair( 0 ).word1;
		scene.DrawAndWait( word );
		Console.WriteLine( "Drew a " + word + ": robot says: " + scene.Robot.m_guessText.text );
		// RobotSpeaks fires the score and next-words events only if the score rose during the
		// prediction check.
		scene.RobotSpeaks();
		Console.WriteLine( "Player score: " + scene.PlayerScore.m_currentScoreText.text + "; ribbon: " + Words( scene ) );

		DrawingDataParse.WordPair pair = DrawingDataParse.Instance.GetWordPair( 1 );
		// Last throws InvalidOperationException if no key qualifies; with five shapes and at most
		// two excluded words, at least three remain.
		string wrong = GameScene.SHAPES.Keys.Last( w => w != pair.word1 && w != pair.word2 );
		scene.DrawAndWait( wrong );
		Console.WriteLine( "Drew a " + wrong + ": robot says: " + scene.Robot.m_guessText.text );
		scene.RobotSpeaks();
		Console.WriteLine( "Player score: " + scene.PlayerScore.m_currentScoreText.text );

		Console.WriteLine( "Skips before Skip: " + BankManager.Instance.GetCurrencyBalance( "skip" ) );
		// The press, a clip's length of frames, then NextWords fires the ribbon events the skip
		// clip would.
		scene.Canvas.OnSkipPressed();
		Engine.Run( UI.UIAnimator.CLIP_LENGTH );
		scene.NextWords();
		Console.WriteLine( "Skip pressed: skips: " + BankManager.Instance.GetCurrencyBalance( "skip" ) + "; ribbon: " + Words( scene ) );

		scene.Draw( "line" );
		scene.Canvas.OnClearPressed();
		Engine.Run( 0.5f );
		Console.WriteLine( "Clear pressed: clears used: " + GameScreen.ANALYTICS_CLEARS_USED + ", robot: " + scene.Robot.m_uiAnimator.CurrentAnimation );

		// gameDuration is in milliseconds (90000 gives 90 seconds), the same wait GameScreen's
		// RoundTimer makes before SendGameOver.
		Engine.Run( DrawItGameSettingsManager.Instance.GetGameSettings().gameplay.gameDuration / 1000f );
		Console.WriteLine( "Time up: " + scene.TimeUp.gameObject.activeSelf + "; opponents: " + string.Join( ", ", scene.OpponentScores.Select( s => s.m_toScoreText.text ) ) );
		GameScene.Fire( scene.TimeUp, "AnimEventTriggerResults" );

		// No scene field holds the results screen, since ReplaceAllScreens makes it on a new
		// object, so it is found by type.
		ResultsScreen results = UnityEngine.Object.FindObjectOfType<ResultsScreen>();
		Console.WriteLine( "Results (name points coins bonus):" );
		foreach( string row in ResultsRows( results ) )
		{
			Console.WriteLine( "  " + row );
		}
		Console.WriteLine( "Coins earned: " + results.m_playerEarnings.text );
		GameScene.Fire( results, "AnimEventAwardXP" );
		// continueButtonDelay is already in seconds (2), so it is passed to Run without
		// conversion.
		Engine.Run( DrawItGameSettingsManager.Instance.GetGameSettings().levelCompleteSettings.continueButtonDelay );
		results.OnContinuePressed();
		// GetLevel is 1 + XP_TOTAL / 100, so 250 XP prints level 3.
		Console.WriteLine( "Continue pressed: coins: " + BankManager.Instance.GetCurrencyBalance( "coin" ) + ", XP level: " + XPManager.Instance.GetLevel() + ", screen: " + DrawItScreenManager.CurrentScreen );
	}

	/// <summary>
	/// The results screen's four rows, first place first: name, points, coins and bonus.
	/// </summary>
	public static string[] ResultsRows( ResultsScreen results )
	{
		// Builds each field name, for example "m_" + "second" + "Place" + "Coins" gives
		// m_secondPlaceCoins. GetField without flags finds only public fields, and a missing field
		// makes GetValue throw.
		return new[] { "first", "second", "third", "forth" }.Select( place => string.Join( " ", new[] { "Name", "Points", "Coins", "Bonus" }
			.Select( column => ( (UnityEngine.UI.Text)typeof( ResultsScreen ).GetField( "m_" + place + "Place" + column ).GetValue( results ) ).text ) ) ).ToArray();
	}

	private static string Words( GameScene scene )
	{
		return scene.Ribbon.m_word1Text.text + " / " + scene.Ribbon.m_word2Text.text;
	}

	private static UnityEngine.UI.Button PlayButton( TutorialScreen tutorial )
	{
		// m_playButton is private, so the lookup needs the Instance and NonPublic flags.
		return (UnityEngine.UI.Button)typeof( TutorialScreen ).GetField( "m_playButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).GetValue( tutorial );
	}
}

/*
 * Checks the results screen: its rows after game over, the coins paid on continue, the skip and
 * double-coin offers, ad rewards, XP, and the interstitial shown before the screen opens. Open
 * sets the static GameScores scores and names, then replaces all screens with the results screen.
 * Scene builds a game scene with fixed names and plays its intro. In each row string the third
 * figure is the earnings that continue pays, and the fourth follows the finishing position.
 */
using System.Linq;
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Utils;
using Core.XP;
using UI;
using UnityEngine;
using Xunit;
using GameSettings = DrawItServerObject.DrawItGameSettings;

/// <summary>
/// Game over, the results rows, their offers and rewards.
/// </summary>
public class ResultsTests : EngineTest
{
	[Fact]
	public void GameOverShowsTheRowsAndContinuePaysAndGoesToStart()
	{
		Settings().gameplay.gameDuration = 5000;
		GameScene scene = Scene();
		// Drawing the first pair's first word scores the player 1. After the 5 s game the time-up
		// view shows and drawing stops, and firing its trigger opens the results and removes the
		// game screen.
		scene.DrawAndWait( DrawingDataParse.Instance.GetWordPair( 0 ).word1 );
		scene.RobotSpeaks();
		Engine.Run( 5f );
		Assert.False( scene.DrawingArea.Enabled );
		Assert.True( scene.TimeUp.gameObject.activeSelf );

		GameScene.Fire( scene.TimeUp, "AnimEventTriggerResults" );
		ResultsScreen results = Object.FindObjectOfType<ResultsScreen>();
		Assert.False( scene.Screen );
		Assert.Equal( new[] { "Me 1 45 +30", "Bot 0 30 +20", "Bot 0 20 +10", "Bot 0 10 +0" }, Program.ResultsRows( results ) );

		// Coins are paid only on continue: 45 here, the earnings in the player's row.
		results.OnContinuePressed();
		Assert.Equal( 45, Balance( "coin" ) );
		Assert.Equal( DrawItScreenManager.Screen.START_SCREEN, DrawItScreenManager.CurrentScreen );
		Assert.Null( Object.FindObjectOfType<ResultsScreen>() );
	}

	[Fact]
	public void TiesRankThePlayerBelowAndCoinsFollowThePosition()
	{
		GameSettings.LevelCompleteSettings level = Settings().levelCompleteSettings;
		// Equal scores of 50 rank the player below A, who earns 110 and +20 against the player's
		// 94 and +12, so position alone changes the earnings. Second place plays no fanfare, and
		// one point more puts the player first and plays it.
		level.scoreModifier = 0.5f;
		level.scoreScalar = 2f;
		level.positionScore = new[] { 20, 12, 6, 2 };
		ResultsScreen results = Open( 50, 50, 30, 10 );
		Assert.Equal( new[] { "A 50 110 +20", "Me 50 94 +12", "B 30 62 +6", "C 10 34 +2" }, Program.ResultsRows( results ) );
		Assert.Equal( "94", results.m_playerEarnings.text );
		Assert.Null( AudioManager.Instance.GetPlaying( -1 ) );

		results = Open( 51, 50, 30, 10 );
		Assert.Equal( new[] { "Me 51 111 +20", "A 50 94 +12", "B 30 62 +6", "C 10 34 +2" }, Program.ResultsRows( results ) );
		Assert.Equal( AudioClips.FANFARE, AudioManager.Instance.GetPlaying( -1 ) );
	}

	[Fact]
	public void SkipOfferGrowsAfterDeclinesAndDoubleCoinsShowsAboveTheThreshold()
	{
		// One skip is owned through the loop, and each decline shows only the skip offer, sized 1,
		// 1, 1, then 3, then 1. Five declines leave SKIPS_PASSED at 2. With a second skip owned,
		// the double-coins offer takes its place and continuing leaves the count at 2.
		Give( "skip", 1 );
		foreach( int skips in new[] { 1, 1, 1, 3, 1 } )
		{
			ResultsScreen offer = Open( 1, 0, 0, 0 );
			Assert.True( offer.m_skipsOfferButtonObject.activeSelf );
			Assert.False( offer.m_doubleOfferButtonObject.activeSelf );
			Assert.Equal( "Get " + skips + " skips", offer.m_skipRewardText.text );
			offer.OnContinuePressed();
		}
		Assert.Equal( 2, SaveDataManager.GetInt( "SKIPS_PASSED" ) );

		Give( "skip", 1 );
		ResultsScreen results = Open( 1, 0, 0, 0 );
		Assert.False( results.m_skipsOfferButtonObject.activeSelf );
		Assert.True( results.m_doubleOfferButtonObject.activeSelf );
		results.OnContinuePressed();
		Assert.Equal( 2, SaveDataManager.GetInt( "SKIPS_PASSED" ) );
	}

	[Theory]
	[InlineData( AdsManager.VideoResult.Finished, 1 )]
	[InlineData( AdsManager.VideoResult.Skipped, 0 )]
	public void AdsPayExtraOnlyForFinishedVideos( AdsManager.VideoResult result, int finished )
	{
		AdsManager.Instance.m_adAvailable = true;
		AdsManager.Instance.m_videoResult = result;
		// Extra skips pay nothing until the ad ends. The 90 coins are then paid whatever the
		// result, the skip only for a finished video, and the screen goes to start.
		Open( 10, 0, 0, 0 ).OnExtraSkipsPressed();
		Assert.Equal( 0, Balance( "coin" ) );
		Engine.Run( AdsManager.AD_DURATION );
		Assert.Equal( finished, Balance( "skip" ) );
		Assert.Equal( 90, Balance( "coin" ) );
		Assert.Equal( 0, SaveDataManager.GetInt( "SKIPS_PASSED" ) );
		Assert.Equal( DrawItScreenManager.Screen.START_SCREEN, DrawItScreenManager.CurrentScreen );

		Give( "coin", -90 );
		// Extra coins pays the 90 at once and stays on results. After the ad, a finished video
		// doubles the coins.
		Open( 10, 0, 0, 0 ).OnExtraCoinsPressed();
		Assert.Equal( 90, Balance( "coin" ) );
		Assert.Equal( DrawItScreenManager.Screen.RESULTS_SCREEN, DrawItScreenManager.CurrentScreen );
		Engine.Run( AdsManager.AD_DURATION );
		Assert.Equal( 90 + 90 * finished, Balance( "coin" ) );
		Assert.Equal( DrawItScreenManager.Screen.START_SCREEN, DrawItScreenManager.CurrentScreen );
	}

	[Fact]
	public void XpComesThroughTheXpInClipAndEachResultsCounts()
	{
		Settings().levelCompleteSettings.xpScalar = 2f;
		// With the player on 0, nothing is left playing after one clip. With 10, the level stays 1
		// while XPIn plays and is 3 after it. Both opens count toward games, challenges and stats
		// events.
		ResultsScreen results = Open( 0, 1, 1, 1 );
		GameScene.Fire( results, "AnimEventAwardXP" );
		Engine.Run( UIAnimator.CLIP_LENGTH );
		Assert.Null( Field<UIAnimator>( results, "m_uiAnimator" ).CurrentAnimation );

		results = Open( 10, 1, 1, 1 );
		GameScene.Fire( results, "AnimEventAwardXP" );
		Assert.Equal( "XPIn", Field<UIAnimator>( results, "m_uiAnimator" ).CurrentAnimation );
		Assert.Equal( 1, XPManager.Instance.GetLevel() );
		Engine.Run( UIAnimator.CLIP_LENGTH );
		Assert.Equal( 3, XPManager.Instance.GetLevel() );
		Assert.Equal( 2, SaveDataManager.GetInt( "GAMES_PLAYED" ) );
		Assert.Equal( 2, SaveDataManager.GetInt( "CHALLENGES_COMPLETED" ) );
		Assert.Equal( 2, Dispatcher.s_sent.Count( e => e.Key == "drawit_game_over_stats" ) );
	}

	[Theory]
	[InlineData( false )]
	[InlineData( true )]
	public void ResultsOpenAfterTheInterstitialOrItsBlocker( bool blocker )
	{
		// The results stay closed through half the ad. Either the rest of the ad or the blocker's
		// continue button opens them and removes the game screen.
		GameScene scene = Scene();
		GameEvents.SendGameOver();
		AdsManager.Instance.m_adAvailable = true;
		GameScene.Fire( scene.TimeUp, "AnimEventTriggerResults" );
		Engine.Run( AdsManager.AD_DURATION / 2 );
		Assert.Null( Object.FindObjectOfType<ResultsScreen>() );
		if( blocker )
		{
			scene.TimeUp.OnInterstitialBlockContinuePressed();
		}
		else
		{
			Engine.Run( AdsManager.AD_DURATION / 2 );
		}
		Assert.NotNull( Object.FindObjectOfType<ResultsScreen>() );
		Assert.False( scene.Screen );
	}

	private static GameScene Scene()
	{
		SaveDataManager.SetString( "PLAYER_NAME", "Me" );
		GameScores.ai1Name = GameScores.ai2Name = GameScores.ai3Name = "Bot";
		GameScene.CreateConnector();
		GameScene scene = GameScene.Build();
		scene.PlayIntro();
		return scene;
	}

	private static ResultsScreen Open( int me, int a, int b, int c )
	{
		SaveDataManager.SetString( "PLAYER_NAME", "Me" );
		// These are set before the screen is opened, so it finds them when it opens.
		GameScores.playerScore = me;
		GameScores.ai1Score = a;
		GameScores.ai2Score = b;
		GameScores.ai3Score = c;
		GameScores.ai1Name = "A";
		GameScores.ai2Name = "B";
		GameScores.ai3Name = "C";
		DrawItScreenManager.ReplaceAllScreens( DrawItScreenManager.Screen.RESULTS_SCREEN );
		return Object.FindObjectOfType<ResultsScreen>();
	}
}

/*
 * Drives the game scene's buttons through the engine's frame clock and checks what they leave
 * behind: the drawing's strokes, animator clips, bank balances, popups and which parts of the
 * buttons show. Each test builds a fresh scene and plays the intro in the constructor, so strokes
 * are accepted from the start. Ads are off and the network is reachable unless a test changes
 * them. Timing is checked by running the engine for set spans between presses, such as one clip
 * length or one ad's duration.
 */
using System;
using Core.Ads;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Clear, skip, use a key, the skip button, and the pause popup.
/// </summary>
public class ButtonTests : EngineTest
{
	private readonly GameScene m_scene;

	public ButtonTests()
	{
		GameScene.CreateConnector();
		m_scene = GameScene.Build();
		// The intro is played here, unlike in DrawingTests, so every test can draw or press at
		// once without first enabling drawing.
		m_scene.PlayIntro();
	}

	[Fact]
	public void ClearEmptiesTheDrawingResetsTheRobotAndIsCounted()
	{
		m_scene.DrawAndWait( "triangle" );
		// The drawing waited on has been fully processed, so clearing must undo the robot's
		// reaction as well as the strokes. The counter is read after exactly one press.
		m_scene.Canvas.OnClearPressed();
		Assert.Empty( Field<System.Collections.IList>( m_scene.DrawingArea, "m_strokes" ) );
		Assert.Equal( "Default", m_scene.Robot.m_uiAnimator.CurrentAnimation );
		Assert.Equal( 1, GameScreen.ANALYTICS_CLEARS_USED );
	}

	[Fact]
	public void ClearWithAnInterstitialWaitsForItAndShowsThePausePopupMeanwhile()
	{
		// With an ad available, the clear is held for the interstitial. After 0.6 s the strokes
		// are still there and the pause popup covers the wait, and both are gone only once the
		// ad's duration has run.
		AdsManager.Instance.m_adAvailable = true;
		m_scene.Draw( "triangle" );
		m_scene.Canvas.OnClearPressed();
		Engine.Run( 0.6f );
		Assert.NotEmpty( Field<System.Collections.IList>( m_scene.DrawingArea, "m_strokes" ) );
		Assert.NotNull( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
		Engine.Run( AdsManager.AD_DURATION );
		Assert.Empty( Field<System.Collections.IList>( m_scene.DrawingArea, "m_strokes" ) );
		Assert.Null( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
	}

	[Fact]
	public void SkipSpendsOneSkipAndTheKangarooBringsTheNextPair()
	{
		// Two skips are given so that one is left after the press, which shows that exactly one is
		// spent. Drawing shuts off at once, before the ribbon's clip has run.
		Give( "skip", 2 );
		m_scene.Canvas.OnSkipPressed();
		Assert.Equal( 1, Balance( "skip" ) );
		Assert.False( m_scene.DrawingArea.Enabled );
		Engine.Run( UIAnimator.CLIP_LENGTH );
		Assert.Equal( "RibbonSkipped", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );
		m_scene.NextWords();
		Assert.Equal( "Triangle", m_scene.Ribbon.m_word1Text.text );
		Assert.True( m_scene.DrawingArea.Enabled );

		// Triangle is now the first word, so this drawing could match. The skip comes before the
		// robot's check fires, and the check then scores nothing and leaves the ribbon on its
		// skipped clip.
		m_scene.Draw( "triangle" );
		Engine.Run( 0.1f );
		m_scene.Canvas.OnSkipPressed();
		Engine.Run( UIAnimator.CLIP_LENGTH );
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Assert.Equal( "RibbonSkipped", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );
		Assert.Equal( 0, m_scene.PlayerScore.GetScore() );
	}

	[Fact]
	public void WithNoSkipsOnlyAFinishedVideoSkipsTheWord()
	{
		// With no skips banked, a video is offered instead. A skipped video returns to drawing on
		// the ribbon's in clip and skips nothing. A finished one skips the word under the pause
		// popup without adding a skip to the bank.
		AdsManager.Instance.m_adAvailable = true;
		AdsManager.Instance.m_videoResult = AdsManager.VideoResult.Skipped;
		m_scene.Canvas.OnSkipPressed();
		Engine.Run( AdsManager.AD_DURATION + UIAnimator.CLIP_LENGTH );
		Assert.True( m_scene.DrawingArea.Enabled );
		Assert.Equal( "RibbonIIn", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );

		AdsManager.Instance.m_videoResult = AdsManager.VideoResult.Finished;
		m_scene.Canvas.OnSkipPressed();
		Engine.Run( 0.6f );
		Assert.NotNull( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
		Engine.Run( AdsManager.AD_DURATION + UIAnimator.CLIP_LENGTH );
		Assert.Null( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
		Assert.Equal( "RibbonSkipped", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );
		Assert.Equal( 0, Balance( "skip" ) );
	}

	[Fact]
	public void WithNoAdOrNoConnectionAPopupSaysSoAndDrawingWaitsForItToClose()
	{
		// No ad is available by default, so the popup says so, and drawing stays off until the
		// popup closes. An unreachable network gives a different message, so the two cases are
		// told apart.
		m_scene.Canvas.OnSkipPressed();
		PopupNoConnection popup = UnityEngine.Object.FindObjectOfType<PopupNoConnection>();
		Assert.Equal( "No video to show right now.", Field<UnityEngine.UI.Text>( popup, "m_message" ).text );
		Assert.False( m_scene.DrawingArea.Enabled );
		popup.OnClosePressed();
		Assert.True( m_scene.DrawingArea.Enabled );

		Application.internetReachability = NetworkReachability.NotReachable;
		m_scene.Canvas.OnSkipPressed();
		popup = UnityEngine.Object.FindObjectOfType<PopupNoConnection>();
		Assert.Equal( "No internet connection.", Field<UnityEngine.UI.Text>( popup, "m_message" ).text );
		Assert.False( m_scene.DrawingArea.Enabled );
	}

	[Fact]
	public void AKeyIsSpentOnlyWhenThereIsOne()
	{
		// Pressing with no keys leaves the balance at 0, not below it.
		m_scene.Canvas.OnUseKeyPressed();
		Assert.Equal( 0, Balance( "key" ) );
		Give( "key", 2 );
		m_scene.Canvas.OnUseKeyPressed();
		Assert.Equal( 1, Balance( "key" ) );
	}

	[Fact]
	public void TheSkipButtonShowsTheVideoIconOnlyWithNoSkipsAndFollowsTheBank()
	{
		// The icon and tally are read once and then watched: bank changes alone, with no other
		// call, must update them.
		GameObject icon = Field<GameObject>( m_scene.Canvas, "m_skipVideoIcon" );
		UnityEngine.UI.Text tally = Field<UnityEngine.UI.Text>( m_scene.CurrencyButtons, "m_skipCurrencyValueText" );
		Assert.True( icon.activeSelf );
		Assert.False( tally.gameObject.activeSelf );
		Assert.False( m_scene.KeyButton.activeSelf );

		Give( "skip", 1 );
		Give( "coin", 7 );
		Assert.False( icon.activeSelf );
		Assert.True( tally.gameObject.activeSelf );
		Assert.Equal( "1", tally.text );
		Assert.Equal( "7", Field<UnityEngine.UI.Text>( m_scene.CurrencyButtons, "m_coinsText" ).text );

		// The settings change before the bank moves because the button refreshes on that
		// transaction. With video rewards off and rounds on, having no skips hides the whole skip
		// button instead of showing the icon.
		Settings().gameplay.allowVideoRewardForSkip = false;
		Settings().gameplay.useRounds = true;
		Give( "skip", -1 );
		Assert.False( icon.activeSelf );
		Assert.False( m_scene.SkipButton.activeSelf );
	}

	[Fact]
	public void CurrencyButtonsOnTheResultsScreenKeepTheirFirstValues()
	{
		// The nested Location enum is not public, so value 1 is built by reflection and set as the
		// serialized m_location. On this copy a later coin gain leaves the text at 0.
		object resultsLocation = Enum.ToObject( typeof( CurrencyButtons ).GetNestedType( "Location", System.Reflection.BindingFlags.NonPublic ), 1 );
		CurrencyButtons buttons = Engine.AddComponent<CurrencyButtons>( new GameObject( "ResultsCurrency" ), new { m_location = resultsLocation } );
		Give( "coin", 7 );
		Assert.Equal( "0", Field<UnityEngine.UI.Text>( buttons, "m_coinsText" ).text );
	}

	[Fact]
	public void TheSkipFlashPlaysEachIntervalFromEachWordUntilAGuessOrGameOver()
	{
		// With 1500 as the timer, nothing plays 1.4 s after drawing is allowed again, and the
		// flash has started by 1.6 s.
		Settings().gameplay.skipFlashTimer = 1500;
		UIAnimator skipAnimator = m_scene.SkipButton.GetComponent<UIAnimator>();
		GameScene.Fire( m_scene.Ribbon, "AnimEventCanDrawAgain" );
		Engine.Run( 1.4f );
		Assert.Null( skipAnimator.CurrentAnimation );
		Engine.Run( 0.2f );
		Assert.Equal( "SkipFlash", skipAnimator.CurrentAnimation );

		// SkipLoop is set by hand as a marker: if the flash started again after the correct guess
		// or after game over, it would replace the marker.
		skipAnimator.PlayAnimation( "SkipLoop" );
		m_scene.DrawAndWait( "square" );
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Engine.Run( 2f );
		Assert.Equal( "SkipLoop", skipAnimator.CurrentAnimation );

		m_scene.NextWords();
		GameEvents.SendGameOver();
		Engine.Run( 2f );
		Assert.Equal( "SkipLoop", skipAnimator.CurrentAnimation );
	}

	[Fact]
	public void PausingShowsThePausePopupUntilTheGameIsOver()
	{
		// Unpausing shows nothing, and pausing during play shows the popup. The same pause after
		// game over shows none.
		Engine.Pause( false );
		Assert.Null( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
		Engine.Pause( true );
		PopupPausedAfterSoftReset popup = UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>();
		Assert.NotNull( popup );
		popup.OnClosePressed();

		GameEvents.SendGameOver();
		Engine.Pause( true );
		Assert.Null( UnityEngine.Object.FindObjectOfType<PopupPausedAfterSoftReset>() );
	}
}

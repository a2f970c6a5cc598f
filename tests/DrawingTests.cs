/*
 * Plays rounds on a freshly built scene and checks the robot's guess, the score, the ribbon's
 * clips and when drawing is enabled. The constructor does not play the intro, so each test that
 * draws plays it first, and the last test relies on it not being played.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Play a round: draw, the robot guesses, a correct guess scores.
/// </summary>
public class DrawingTests : EngineTest
{
	private readonly GameScene m_scene;

	public DrawingTests()
	{
		GameScene.CreateConnector();
		m_scene = GameScene.Build();
	}

	[Fact]
	public void DrawingTheWordScoresAndBringsTheNextPair()
	{
		m_scene.PlayIntro();
		m_scene.DrawAndWait( "square" );
		Assert.Equal( "Square?", m_scene.Robot.m_guessText.text );
		Assert.Equal( "Predict", m_scene.Robot.m_uiAnimator.CurrentAnimation );

		// The score and the ribbon change only when the robot's check event fires, not when the
		// guess is shown.
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Assert.Equal( 1, m_scene.PlayerScore.GetScore() );
		Assert.Equal( "RibbonSuccess", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );
		Assert.False( m_scene.DrawingArea.Enabled );

		m_scene.NextWords();
		Assert.Equal( "Triangle", m_scene.Ribbon.m_word1Text.text );
		Assert.Equal( "Cross", m_scene.Ribbon.m_word2Text.text );
		Assert.Equal( "Default", m_scene.Robot.m_uiAnimator.CurrentAnimation );
		Assert.True( m_scene.DrawingArea.Enabled );
	}

	[Fact]
	public void AWrongDrawingShowsTheGuessAndScoresNothing()
	{
		m_scene.PlayIntro();
		m_scene.DrawAndWait( "triangle" );
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Assert.Equal( "Triangle?", m_scene.Robot.m_guessText.text );
		Assert.Equal( 0, m_scene.PlayerScore.GetScore() );
		Assert.True( m_scene.DrawingArea.Enabled );
	}

	[Fact]
	public void SingleWordModeIgnoresTheSecondWord()
	{
		// Square scores in two-word play but scores nothing here, while circle scores with the
		// single-word success clip. The drawing is cleared between the two so that their strokes
		// don't mix.
		Settings().gameplay.singleWordOption = true;
		m_scene.PlayIntro();
		m_scene.DrawAndWait( "square" );
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Assert.Equal( 0, m_scene.PlayerScore.GetScore() );

		m_scene.DrawingArea.ClearDrawing();
		m_scene.DrawAndWait( "circle" );
		GameScene.Fire( m_scene.Robot, "AnimEventCheckPrediction" );
		Assert.Equal( 1, m_scene.PlayerScore.GetScore() );
		Assert.Equal( "RibbonSuccessSingle", m_scene.Ribbon.m_uiAnimator.CurrentAnimation );
	}

	[Fact]
	public void OneInferenceRunsAtATimeAndOnlyTheLatestWaitingOneRunsNext()
	{
		m_scene.PlayIntro();
		List<string> answers = new List<string>();
		// Three drawings are submitted within one frame. Circle runs at once, square waits and is
		// then replaced by triangle, so square is never answered. The handler comes off the static
		// event before the asserts, so a failing assert can't leave it subscribed.
		System.Action<List<DrawingGuess>> record = guesses => answers.Add( guesses[0].name );
		GameEvents.DrawGuess += record;
		foreach( string word in new[] { "circle", "square", "triangle" } )
		{
			m_scene.DrawingArea.ClearDrawing();
			m_scene.Draw( word );
			m_scene.DrawingArea.OnProcessDrawing();
		}
		Engine.Frame();
		Assert.Equal( new[] { "circle" }, answers );
		Engine.Run( 0.5f );
		GameEvents.DrawGuess -= record;
		Assert.Equal( "triangle", answers[1] );
		Assert.DoesNotContain( "square", answers );
	}

	[Fact]
	public void StrokesWhileDrawingIsDisabledAreIgnored()
	{
		// Without the intro, drawing is off, so the strokes are dropped and no guess is made.
		Engine.Frame();
		m_scene.DrawAndWait( "square" );
		Assert.Null( m_scene.Robot.m_guessText.text );
		Assert.Empty( Field<System.Collections.IList>( m_scene.DrawingArea, "m_strokes" ) );
	}
}

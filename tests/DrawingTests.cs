using System.Collections.Generic;
using System.Linq;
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
		m_scene.PlayIntro();
	}

	[Fact]
	public void DrawingTheWordScoresAndBringsTheNextPair()
	{
		m_scene.DrawAndWait( "square" );
		Assert.Equal( "Square?", m_scene.Robot.m_guessText.text );
		Assert.Equal( "Predict", m_scene.Robot.m_uiAnimator.CurrentAnimation );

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
}

/*
 * Checks the computer opponents: how they score over time, which AI control each one gets from the
 * average of a saved queue of the player's past scores, and which character sprites they get. The
 * queue lives in PlayerPrefs under SCORE_QUEUE, so it survives Engine.DestroyAll within a test.
 * EngineTest clears it for each new test.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AIControl = DrawItServerObject.DrawItGameSettings.AISettings.AIControl;

/// <summary>
/// The computer opponents: their skill from the player's recent scores, characters and the score queue.
/// </summary>
public class OpponentTests : EngineTest
{
	private static DrawItServerObject.DrawItGameSettings.AISettings Ai => Settings().aiSettings;

	[Fact]
	public void OpponentsScoreStopAtGameOverAndThePlayersPointsAreQueued()
	{
		GameScores.playerScore = 5;
		GameScene.CreateConnector();
		Settings().gameplay.gameDuration = 3000;
		// With every control at 500 and a 3 s game, each opponent ends with 4 to 6 points. Two
		// more seconds add none, the totals are copied to GameScores, and the queue holds this
		// round's 1 point, not the preset 5.
		Ai.aIControls = Enumerable.Repeat( new AIControl( 500, 500 ), 10 ).ToArray();
		GameScene scene = GameScene.Build();
		scene.PlayIntro();
		scene.DrawAndWait( "square" );
		scene.RobotSpeaks();
		Engine.Run( 3f );
		int[] scores = scene.OpponentScores.Select( s => s.GetScore() ).ToArray();
		Engine.Run( 2f );
		Assert.All( scores, s => Assert.InRange( s, 4, 6 ) );
		Assert.Equal( scores, scene.OpponentScores.Select( s => s.GetScore() ) );
		Assert.Equal( scores, new[] { GameScores.ai1Score, GameScores.ai2Score, GameScores.ai3Score } );
		Assert.Equal( 1f, OpponentManager.GetAverageScoreForDebug() );
	}

	[Fact]
	public void TheQueueIsClampedDropsItsOldestAndIsReadBack()
	{
		Ai.scoreQueueLength = 3;
		Ai.minScoreForQueue = 1;
		Ai.maxScoreForQueue = 6;
		OpponentManager manager = Engine.AddComponent<OpponentManager>( new GameObject(), new { m_players = new List<AutoDrawingPlayer>() } );
		// Clamped to 1..6, the scores become 6, 1 and 3, which average 10/3. A new manager reads
		// that queue back, adds 5 and drops the oldest value, 6. That leaves 1, 3 and 5, which
		// average 3. The length is set again after DestroyAll, before the new manager reads it.
		foreach( int score in new[] { 12, -4, 3 } )
		{
			manager.LevelComplete( score );
		}
		Assert.Equal( 10f / 3, OpponentManager.GetAverageScoreForDebug() );
		Engine.DestroyAll();
		Ai.scoreQueueLength = 3;
		Engine.AddComponent<OpponentManager>( new GameObject(), new { m_players = new List<AutoDrawingPlayer>() } ).LevelComplete( 5 );
		Assert.Equal( 3f, OpponentManager.GetAverageScoreForDebug() );
	}

	[Fact]
	public void OpponentsComeFromTheQueuesAverageAndOnlyTheNormalRangeBeforeEnoughGames()
	{
		// The default queue 19, 21 averages 20, and with no games played every opponent scores
		// exactly 1. A saved queue of 29, 31 replaces the default, and after 3 games the chances
		// take effect. With worse at 100, every opponent scores and one scores more than 1. With
		// better at 100, none reaches 2 and one scores 0.
		Ai.defaultScoreQueue = new[] { 19, 21 };
		Assert.All( Round( 20, 0, 100 ), s => Assert.Equal( 1, s ) );
		PlayerPrefs.SetString( "SCORE_QUEUE", "{\"m_scoreQueue\":[29,31]}" );
		int[] worse = Round( 30, 3, 100, 0 ), better = Round( 30, 3, 0, 100 );
		Assert.True( worse.Min() > 0 && worse.Max() > 1, string.Join( ",", worse ) );
		Assert.True( better.Max() < 2 && better.Min() == 0, string.Join( ",", better ) );
	}

	private static int[] Round( int average, int games, int worse, int better = 100 )
	{
		// With the spread at zero, only the chances move an opponent off the average. Controls
		// below the average index get 100, the average gets 1000 and those above get 100000, and
		// the expected scores link these to many, one and no points in 1.5 s.
		Ai.minSpreadForAI = Ai.maxSpreadForAI = 0;
		Ai.aiRandomChance.chanceOfWorseAI = worse;
		Ai.aiRandomChance.chanceOfBetterAI = better;
		Ai.aIControls = Enumerable.Range( 0, 61 ).Select( i => i < average ? 100 : i == average ? 1000 : 100000 ).Select( t => new AIControl( t, t ) ).ToArray();
		SaveDataManager.SetInt( "GAMES_PLAYED", games );
		GameScene scene = GameScene.Build();
		Engine.Run( 1.5f );
		int[] scores = scene.OpponentScores.Select( s => s.GetScore() ).ToArray();
		Engine.DestroyAll();
		return scores;
	}

	[Fact]
	public void NoCharacterIsGivenTwice()
	{
		// Each of five builds must give three different sprites, all taken from the four
		// characters' unlock sprites.
		for( int i = 0; i < 5; i++ )
		{
			GameScene scene = GameScene.Build();
			Engine.Frame();
			Sprite[] sprites = scene.Opponents.Select( o => Field<Image>( o, "m_characterImage" ).sprite ).ToArray();
			Assert.Equal( 3, sprites.Distinct().Count() );
			Assert.Subset( new[] { "robot", "cat", "owl", "fox" }.Select( c => ( (CharacterThemeAccessor)InventoryItemThemeManager.Instance.GetItemInformation( "character_" + c ) ).m_characterUnlock ).ToHashSet(), sprites.ToHashSet() );
			Engine.DestroyAll();
		}
	}
}

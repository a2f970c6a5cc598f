using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The engine's part of the game's scenes: it creates the objects the scenes hold, wires their
/// serialized fields, passes touch input and fires the animation events the clips would fire.
/// The game logic all runs in src/.
/// </summary>
public class GameScene
{
	/// <summary>
	/// How a player draws each word: strokes of screen points.
	/// </summary>
	public static readonly Dictionary<string, Vector2[][]> SHAPES = new Dictionary<string, Vector2[][]>
	{
		{ "circle", new[] { Enumerable.Range( 0, 17 ).Select( i => new Vector2( 300 + 100 * (float)System.Math.Cos( i * System.Math.PI / 8 ), 300 + 100 * (float)System.Math.Sin( i * System.Math.PI / 8 ) ) ).ToArray() } },
		{ "square", new[] { Points( 200, 200, 400, 200, 400, 400, 200, 400, 200, 200 ) } },
		{ "triangle", new[] { Points( 200, 200, 300, 400, 400, 200, 200, 200 ) } },
		{ "cross", new[] { Points( 200, 200, 400, 400 ), Points( 200, 400, 400, 200 ) } },
		{ "line", new[] { Points( 200, 300, 400, 300 ) } }
	};

	public GameScreen Screen;
	public CanvasWidget Canvas;
	public DrawingArea DrawingArea;
	public Ribbon Ribbon;
	public RobotGuesser Robot;
	public ScoreCounter PlayerScore;
	public ScoreCounter[] OpponentScores;
	public TimeUp TimeUp;
	public GameObject InterstitialBlocker;
	public CurrencyButtons CurrencyButtons;
	public GameObject SkipButton;
	public GameObject KeyButton;
	public Kangaroo Kangaroo;
	public CorrectHand Hand;
	public OpponentManager OpponentManager;
	public AutoDrawingPlayer[] Opponents;

	/// <summary>
	/// The object that the classifier plugin sends its results to.
	/// </summary>
	public static AndroidTensorFlowJavaConnector CreateConnector()
	{
		return new GameObject( "AndroidTensorFlowJavaConnector" ).AddComponent<AndroidTensorFlowJavaConnector>();
	}

	public static TutorialScreen CreateTutorial()
	{
		return new GameObject( "TutorialScreen" ).AddComponent<TutorialScreen>();
	}

	/// <summary>
	/// The game screen, woken in the order its objects stand: the screen, canvas, drawing area,
	/// ribbon, robot, score counters, time-up (inactive until the round ends), currency buttons,
	/// kangaroo, hand, opponent manager and the three opponents.
	/// </summary>
	public static GameScene Build()
	{
		GameScene scene = new GameScene();
		GameObject root = new GameObject( "GameScreen" );
		root.SetActive( false );
		GameObject[] objects = new[] { "Canvas", "DrawingArea", "Ribbon", "Robot", "PlayerScore", "Opponent1Score", "Opponent2Score", "Opponent3Score", "TimeUp",
			"CurrencyButtons", "Kangaroo", "Hand", "OpponentManager", "Opponent1", "Opponent2", "Opponent3" }.Select( name => Child( root, name ) ).ToArray();
		objects[8].SetActive( false );

		scene.Screen = Engine.AddComponent<GameScreen>( root );
		scene.DrawingArea = Engine.AddComponent<DrawingArea>( objects[1] );
		scene.Ribbon = Engine.AddComponent<Ribbon>( objects[2] );
		scene.Robot = Engine.AddComponent<RobotGuesser>( objects[3], new { m_ribbon = scene.Ribbon } );
		scene.PlayerScore = Engine.AddComponent<ScoreCounter>( objects[4] );
		scene.OpponentScores = objects.Skip( 5 ).Take( 3 ).Select( o => Engine.AddComponent<ScoreCounter>( o ) ).ToArray();
		scene.InterstitialBlocker = Child( objects[8], "InterstitialBlocker" );
		scene.InterstitialBlocker.SetActive( false );
		scene.TimeUp = Engine.AddComponent<TimeUp>( objects[8], new { m_interstitialBlocker = scene.InterstitialBlocker } );
		scene.SkipButton = Child( objects[9], "SkipButton" );
		scene.SkipButton.AddComponent<UIAnimator>();
		scene.KeyButton = Child( objects[9], "KeyButton" );
		scene.CurrencyButtons = Engine.AddComponent<CurrencyButtons>( objects[9], new { m_skipButtonObject = scene.SkipButton, m_keyButtonObject = scene.KeyButton } );
		scene.Kangaroo = Engine.AddComponent<Kangaroo>( objects[10] );
		scene.Hand = Engine.AddComponent<CorrectHand>( objects[11] );
		scene.Opponents = Enumerable.Range( 0, 3 ).Select( i => Engine.AddComponent<AutoDrawingPlayer>( objects[13 + i], new { m_scoreCounter = scene.OpponentScores[i], m_opponentNumber = i + 1 } ) ).ToArray();
		scene.OpponentManager = Engine.AddComponent<OpponentManager>( objects[12], new { m_players = scene.Opponents.ToList() } );
		scene.Canvas = Engine.AddComponent<CanvasWidget>( objects[0], new
		{
			m_drawingArea = scene.DrawingArea,
			m_gameScreen = scene.Screen,
			m_skippedKangaroo = scene.Kangaroo,
			m_scoreCounter = scene.PlayerScore,
			m_timeUp = scene.TimeUp,
			m_correctHand = scene.Hand,
			m_currencyButtons = scene.CurrencyButtons
		} );
		root.SetActive( true );
		return scene;
	}

	/// <summary>
	/// The intro clips' events: the canvas's intro ends and the ribbon opens the game.
	/// </summary>
	public void PlayIntro()
	{
		Engine.Frame();
		Fire( Canvas, "IntroFinished" );
		Fire( Ribbon, "AnimEventGameStart" );
	}

	/// <summary>
	/// Touches the drawing area along each stroke.
	/// </summary>
	public void Draw( string word )
	{
		foreach( Vector2[] stroke in SHAPES[word] )
		{
			DrawingArea.OnPointerDown( new PointerEventData { position = stroke[0] } );
			foreach( Vector2 point in stroke.Skip( 1 ) )
			{
				DrawingArea.OnDrag( new PointerEventData { position = point } );
			}
			DrawingArea.OnPointerUp( new PointerEventData { position = stroke.Last() } );
		}
	}

	/// <summary>
	/// Draws the word and runs frames until the classifier has answered.
	/// </summary>
	public void DrawAndWait( string word )
	{
		Draw( word );
		Engine.Run( 0.5f );
	}

	/// <summary>
	/// What the robot's predict clip fires, then, when the guess was right, the ribbon's success
	/// clip and the point clip.
	/// </summary>
	public void RobotSpeaks()
	{
		int score = PlayerScore.GetScore();
		Fire( Robot, "AnimEventCheckPrediction" );
		if( PlayerScore.GetScore() > score )
		{
			Fire( PlayerScore, "AnimChangeNumber" );
			NextWords();
		}
	}

	/// <summary>
	/// What the ribbon's success and skip clips fire: the next pair, then drawing again.
	/// </summary>
	public void NextWords()
	{
		Fire( Ribbon, "AnimEventChangeWords" );
		Fire( Ribbon, "AnimEventCanDrawAgain" );
	}

	public static void Fire( Component component, string animationEvent )
	{
		component.gameObject.SendMessage( animationEvent );
	}

	private static GameObject Child( GameObject parent, string name )
	{
		GameObject child = new GameObject( name );
		child.transform.parent = parent.transform;
		return child;
	}

	private static Vector2[] Points( params float[] xy )
	{
		return Enumerable.Range( 0, xy.Length / 2 ).Select( i => new Vector2( xy[2 * i], xy[2 * i + 1] ) ).ToArray();
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's events. Each Send method raises its event for whoever subscribed.
/// </summary>
public static class GameEvents
{
	public static event Action StartedStroke;
	public static event Action FinishedStroke;
	public static event Action GameStarted;
	public static event Action NextWordStarted;
	public static event Action GameOver;
	public static event Action CorrectGuess;
	public static event Action TriggerSkipWord;
	public static event Action ClearPressed;
	public static event Action SkipPressed;
	public static event Action ClearRibbon;
	public static event Action<int> PlayerScoreGiven;
	public static event Action<string> RobotSays;
	public static event Action<List<DrawingGuess>> DrawGuess;

	public static void SendStartedStroke()
	{
		StartedStroke?.Invoke();
	}

	public static void SendFinishedStroke()
	{
		FinishedStroke?.Invoke();
	}

	public static void SendGameStarted()
	{
		GameStarted?.Invoke();
	}

	public static void SendNextWordStarted()
	{
		NextWordStarted?.Invoke();
	}

	public static void SendGameOver()
	{
		GameOver?.Invoke();
	}

	public static void SendCorrectGuessEvent()
	{
		CorrectGuess?.Invoke();
	}

	public static void SendTriggerSkipWord()
	{
		TriggerSkipWord?.Invoke();
	}

	public static void SendClearPressed()
	{
		ClearPressed?.Invoke();
	}

	public static void SendSkipPressed()
	{
		SkipPressed?.Invoke();
	}

	public static void SendClearRibbon()
	{
		ClearRibbon?.Invoke();
	}

	public static void SendPlayerScoreGiven( int score )
	{
		PlayerScoreGiven?.Invoke( score );
	}

	public static void SendRobotSays( string guess )
	{
		RobotSays?.Invoke( guess );
	}

	/// <summary>
	/// The classifier's answer is a JSON array of name and prob entries, highest first. The
	/// engine's serializer reads only objects, so the array is wrapped in one.
	/// </summary>
	public static void SendDrawGuessEvent( string json )
	{
		GuessList guessList = JsonUtility.FromJson<GuessList>( "{\"guesses\":" + json + "}" );
		DrawGuess?.Invoke( guessList.guesses );
	}

	[Serializable]
	private class GuessList
	{
		public List<DrawingGuess> guesses;
	}
}

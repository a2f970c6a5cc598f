using System.Collections;
using DrawItServerObject;
using UnityEngine;

/// <summary>
/// The round's screen: it counts the skips and clears used for analytics, and ends the round
/// gameDuration milliseconds after the game starts.
/// </summary>
public class GameScreen : UI.Screen
{
	public static int ANALYTICS_SKIPS_USED;
	public static int ANALYTICS_CLEARS_USED;

	protected override void Awake()
	{
		base.Awake();
		ANALYTICS_SKIPS_USED = 0;
		ANALYTICS_CLEARS_USED = 0;
		GameEvents.GameStarted += HandleGameStarted;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEvents.GameStarted -= HandleGameStarted;
	}

	private void HandleGameStarted()
	{
		StartCoroutine( RoundTimer() );
	}

	private IEnumerator RoundTimer()
	{
		DrawItGameSettings settings = DrawItGameSettingsManager.Instance.GetGameSettings();
		yield return new WaitForSeconds( settings.gameplay.gameDuration / 1000f );
		GameEvents.SendGameOver();
	}
}

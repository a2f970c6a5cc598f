using UnityEngine;

public static class DrawItScreenManager
{
	public enum Screen
	{
		START_SCREEN,
		FINDING_PLAYERS_SCREEN,
		RESULTS_SCREEN
	}

	public static Screen CurrentScreen { get; private set; }

	/// <summary>
	/// Destroys the open screens and opens the named one. Of the screens named here only the
	/// results screen is in this code; the others are recorded as current.
	/// </summary>
	public static void ReplaceAllScreens( Screen screen )
	{
		foreach( UI.Screen openScreen in Object.FindObjectsOfType<UI.Screen>() )
		{
			Object.Destroy( openScreen.gameObject );
		}
		CurrentScreen = screen;
		if( screen == Screen.RESULTS_SCREEN )
		{
			new GameObject( "ResultsScreen" ).AddComponent<ResultsScreen>();
		}
	}
}

/*
 * Stores tutorial completion as an int flag in PlayerPrefs. Any value above zero counts as
 * completed, and the default of 0 means not completed.
 */
using UnityEngine;

public static class TutorialManager
{
	const string FTUE_COMPLETED = "FtureCompleted";

	public static bool IsTutorialCompleted()
	{
		int hasCompletedTutPrefs = PlayerPrefs.GetInt(FTUE_COMPLETED, 0);
		return hasCompletedTutPrefs > 0;
	}

	public static void CompleteTutorial()
	{
		PlayerPrefs.SetInt(FTUE_COMPLETED, 1);
	}
}

/// <summary>
/// The last round's scores and the opponents' names, read by the game and results screens.
/// </summary>
public static class GameScores
{
	public static int playerScore;
	public static int ai1Score;
	public static int ai2Score;
	public static int ai3Score;
	public static string ai1Name;
	public static string ai2Name;
	public static string ai3Name;
}

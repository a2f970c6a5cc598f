/// <summary>
/// The names of the clips the game plays.
/// </summary>
public static class AudioClips
{
	/// <summary>
	/// Callers match clips by these strings. A const is copied into the code that uses it when that
	/// code compiles, so callers see a changed value only once they are rebuilt.
	/// </summary>
	public const string MENU_MUSIC = "menu_music";
	public const string AUDIO_SFX_CONFIRM = "sfx_confirm";
	public const string GACHA_SPIN = "gacha_spin";
	public const string GACHA_STOPPED = "gacha_stopped";
	public const string DRAW = "draw";
	public const string CLEAR = "clear";
	public const string SKIP = "skip";
	public const string COUNT_DOWN = "count_down";
	public const string WORDS_IN = "words_in";
	public const string WORDS_TO_BOARD = "words_to_board";
	public const string ROBOT_GUESS = "robot_guess";
	public const string CORRECT_ROBOT_GUESS = "correct_robot_guess";
	public const string FANFARE = "fanfare";
}

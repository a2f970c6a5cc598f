using UnityEngine;

public class CharacterThemeAccessor : ScriptableObject
{
	/// <summary>
	/// The character's art is missing: a blank sprite.
	/// </summary>
	public Sprite m_characterUnlock = new Sprite();
}

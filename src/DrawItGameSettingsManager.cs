/*
 * Hands every caller the same settings instance, built from its field initializers, so a change
 * made by one caller is seen by all.
 */
using Core.Utils;
using DrawItServerObject;

public class DrawItGameSettingsManager : MonoSingleton<DrawItGameSettingsManager>
{
	private readonly DrawItGameSettings m_settings = new DrawItGameSettings();

	public DrawItGameSettings GetGameSettings()
	{
		return m_settings;
	}
}

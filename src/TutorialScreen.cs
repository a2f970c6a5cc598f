/*
 * First-run tutorial screen. It hides banner ads, plays the tutorial video animation with the play
 * button locked, and unlocks the button in that animation's completion callback. Pressing play
 * restores the banners, records completion in two stores and moves to the finding-players screen.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;

using Core.Utils;
using Core.Audio;
using Core.Ads;
using Core.Analytics;

public class TutorialScreen : UI.Screen
{
    private const string ANIM_TUTORIAL = "tutorial";
    private const string ANIM_TUTORIALVIDEO = "TutorialVideo";
    private const string ANIM_TUTORIALPLAYBUTTON = "TutorialPlayButton";
    private const string ANIM_PLAYBUTTON = "PlayButton";
    private const string ANIM_DEFAULT = "Default";
    private const string ANIM_PLAYBUTTON_DISABLED = "PlayButton-Disabled";

    [SerializeField]
    private Button m_playButton;

    [SerializeField]
    private UIAnimator m_buttonAnim;

    [SerializeField]
    private UIAnimator m_anim;

	private bool m_bannersEnabled = false;

	protected override void Start()
	{
		// The banner state is saved before banners are disabled, so OnPlayPressed can restore it
		// instead of forcing banners on.
		m_bannersEnabled = AdsManager.Instance.AreBannerAdsEnabled();
		MonoSingleton<AdsManager>.Instance.EnableBannerAds(false);

		// The button stays locked until the video animation's callback runs, so the tutorial
		// cannot be left early.
		m_playButton.interactable = false;
		m_buttonAnim.PlayAnimation(ANIM_PLAYBUTTON_DISABLED);

		base.Start();
        MonoSingleton<BackgroundManager>.Instance.TurnBackgroundOff();		
		MonoSingleton<AudioManager>.Instance.Play(AudioClips.MENU_MUSIC, 1);
        m_anim.PlayAnimation(ANIM_TUTORIALVIDEO,
        () => {
			m_playButton.interactable = true;
	        m_buttonAnim.PlayAnimation(ANIM_PLAYBUTTON);
        });
	}

	public void OnPlayPressed()
	{
		// re-enable banners if they were enabled when tut was triggered
		MonoSingleton<AdsManager>.Instance.EnableBannerAds(m_bannersEnabled);

		// Completion is written both to save data and to the PlayerPrefs flag that
		// TutorialManager.IsTutorialCompleted reads.
		SaveDataManager.SetBool("COMPLETED_FTUE", true);
		TutorialManager.CompleteTutorial();

		DrawItScreenManager.ReplaceAllScreens(DrawItScreenManager.Screen.FINDING_PLAYERS_SCREEN);
		Dispatcher.SendEvent("tutorial_played");

		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);
	}
}

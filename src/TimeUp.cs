/*
 * Shown when time runs out. It swaps in the equipped character's unlock sprite, and its animation
 * event then moves to the results screen, first trying to show an interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Core.Utils;
using Core.Audio;
using Core.Ads;

public class TimeUp : BaseBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_image;

    [SerializeField]
    private GameObject m_interstitialBlocker;

    protected override void Awake()
    {
        base.Awake();

        CharacterThemeAccessor character = DrawItThemeUtils.Instance.GetCurrentlyEquippedCharacter();
        // With no equipped character, the image keeps the sprite set in the scene.
        if (character != null)
        {
            m_image.sprite = character.m_characterUnlock;
            m_image.SetNativeSize();
        }
    }

    public void AnimEventTriggerResults()
    {
        // When the ad shows, the ad's finish callback opens the results screen; otherwise the
        // results screen opens straight away.
        if (AdsManager.Instance.TryToShowInterstitial("before_results", BeforeResultInterstitialFinished))
        {
            StartCoroutine(ShowInterstitialBlock());
        }
        else
        {
            DrawItScreenManager.ReplaceAllScreens(DrawItScreenManager.Screen.RESULTS_SCREEN);
        }
    }

    private IEnumerator ShowInterstitialBlock()
    {
        // After one second a blocker with a continue button appears, which offers a route to the
        // results screen while the ad is up.
        yield return new WaitForSeconds(1f);
        m_interstitialBlocker.SetActive(true);
    }

    private void BeforeResultInterstitialFinished()
    {
        DrawItScreenManager.ReplaceAllScreens(DrawItScreenManager.Screen.RESULTS_SCREEN);
    }

    //===============================================
    //  BUTTONS
    //===============================================
    public void OnInterstitialBlockContinuePressed()
    {
        // Either this button or the ad callback can lead to results; both replace all screens with
        // the results screen.
        DrawItScreenManager.ReplaceAllScreens(DrawItScreenManager.Screen.RESULTS_SCREEN);
    }
}

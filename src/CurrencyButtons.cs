/*
 * Shows coin and skip balances from BankManager and animates the skip button. Configure runs on
 * Awake and, outside the results screen, again on each CurrencyUpdated event. It hides the skip
 * button when settings use rounds and the key button otherwise, and in both cases writes the skip
 * balance. CanvasWidget controls tally visibility and the flash.
 */
using Core.Debugging;
using Core.Events;
using Core.Utils;
using DrawItServerObject;
using Kanga;
using Kanga.Market;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyButtons : BaseBehaviour
{
	private const string ANIM_SKIPLOOP = "SkipLoop";
	private const string ANIM_SKIPFLASH = "SkipFlash";

	private enum Location
	{
		HOME_SCREEN,
		RESULTS_SCREEN
	}
	
	[SerializeField] private Text m_coinsText;
	[SerializeField] private GameObject m_skipButtonObject;
	[SerializeField] private GameObject m_keyButtonObject;
	[SerializeField] private Text m_skipCurrencyValueText;
	[SerializeField] private Text m_keyCurrencyValueText;
	[SerializeField] private GameObject m_skipTallyHolder;
	
	[SerializeField] private Location m_location;

	private UIAnimator m_skipButtonAnim;
	
	protected override void Awake()
	{
		base.Awake();
		// A results-screen instance never subscribes, so its values stay as they were on Awake;
		// removing the handler in OnDestroy has no effect for it.
		if(m_location != Location.RESULTS_SCREEN)
		{
			CurrencyEvents.CurrencyUpdated += HandleCurrencyUpdated;
		}
		Configure();
		// May be null, which is why TryShowSkipFlash and SkipButtonDefault check it.
		m_skipButtonAnim = m_skipButtonObject.GetComponent<UIAnimator>();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		CurrencyEvents.CurrencyUpdated -= HandleCurrencyUpdated;
	}
	
	private void HandleCurrencyUpdated( int val )
	{
		Configure();
	}
	
	private void Configure()
	{
		if( m_coinsText != null )
		{
			int coins = MonoSingleton<BankManager>.Instance.GetCurrencyBalance( "coin" );
			m_coinsText.text = coins.ToString();
		}
		var settings = DrawItGameSettingsManager.Instance.GetGameSettings();
		if (settings.gameplay.useRounds)
		{
			if (m_skipButtonObject != null)
			{
				m_skipButtonObject.SetActive(false);
			}
			m_skipCurrencyValueText.text = MonoSingleton<BankManager>.Instance.GetCurrencyBalance("skip").ToString();
		}
		else
		{
			if (m_keyButtonObject!= null)
			{
				m_keyButtonObject.SetActive(false);
			}
			m_skipCurrencyValueText.text =  MonoSingleton<BankManager>.Instance.GetCurrencyBalance( "skip" ).ToString();
		}
	}

	public void ShowSkipTallyCount(bool show)
	{
		m_skipCurrencyValueText.gameObject.SetActive(show);
		if(m_skipTallyHolder)
		{
			m_skipTallyHolder.gameObject.SetActive(show);
		}
	}

	public void TryShowSkipFlash()
	{
		if (m_skipButtonAnim)
		{
			m_skipButtonAnim.PlayAnimation(ANIM_SKIPFLASH);
		}
	}

	public void SkipButtonDefault()
	{
		if(m_skipButtonAnim)
		{
			// Passes itself to PlayAnimation as the second argument, so each call can lead back
			// into SkipButtonDefault.
			m_skipButtonAnim.PlayAnimation(ANIM_SKIPLOOP, SkipButtonDefault);
		}
	}
}

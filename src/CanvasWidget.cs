/*
 * Drives the drawing canvas during a round: it listens to game and currency events, turns drawing
 * on and off, and after each finished stroke waits in Update before asking DrawingArea to process
 * the drawing. The clear and skip buttons may show ads; while an ad is up, a coroutine opens a
 * pause popup after a delay, and the ad callbacks stop that coroutine and close the popup. Skip
 * spends a "skip" balance first, then falls back to a rewarded video if settings allow it, and
 * otherwise shows a no-connection popup. A self-restarting coroutine flashes the skip button until
 * a correct guess or game over stops it. Handlers subscribed in Awake are removed in OnDestroy.
 */
using Core.Ads;
using Core.Audio;
using Core.Debugging;
using Core.Events;
using Core.Utils;
using DrawItServerObject;
using Kanga.Market;
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class CanvasWidget : MonoBehaviour
{
	
#region STRING CONSTANTS
	private const string IN_GAME_SKIP_REWARD = "IN_GAME_SKIP_REWARD";

	/// <summary>
	/// Seconds between the end of a stroke and processing. Each new FinishedStroke resets the
	/// timer, so strokes ending at t and t+0.05 lead to a single processing near t+0.15.
	/// </summary>
	private const float EVALUATION_TIME = 0.1f;
	/// <summary>
	/// Seconds an ad is shown before the pause popup opens.
	/// </summary>
	private const float PAUSE_DELAY = 0.5f;

	private const string ANIM_IDLE = "Idle";
	private const string ANIM_INTRO = "Intro";
	private const string ANIM_OUTRO = "Outro";
#endregion
#region INSPECTOR VARIABLES
	[SerializeField] private UIAnimator m_paintTip;
	[SerializeField] private DrawingArea m_drawingArea;
	[SerializeField] private GameScreen m_gameScreen;
	[SerializeField] private Kangaroo m_skippedKangaroo;
	[SerializeField] private ScoreCounter m_scoreCounter;
	[SerializeField] private TimeUp m_timeUp;
	[SerializeField] private GameObject m_skipVideoIcon;
	[SerializeField] private CorrectHand m_correctHand;
	[SerializeField] private Text m_playerName;
	[SerializeField] private Text m_ai1Name;
	[SerializeField] private Text m_ai2Name;
	[SerializeField] private Text m_ai3Name;
	[SerializeField] private CurrencyButtons m_currencyButtons;
	
#endregion
#region PRIVATE VARIABLES
	private UIAnimator m_animator;
	/// <summary>
	/// Mirrored into m_drawingArea.Enabled by EnableDrawing, and applied again by IntroFinished.
	/// </summary>
	private bool m_drawingEnabled = true;
	/// <summary>
	/// Set by IntroFinished; the first stroke after it plays the paint tip outro and clears the
	/// flag.
	/// </summary>
	private bool m_newPaint;
	private bool m_drawingPendingToEvaluate;
	private float m_evaluationTimer;
	/// <summary>
	/// Handle of the newest TryShowFlash run; each cycle replaces it, so stopping this handle stops
	/// the loop.
	/// </summary>
	private Coroutine m_skipbuttonFlash;
	/// <summary>
	/// Kept so that ad callbacks can close the popup and OnApplicationPause does not open a second
	/// one.
	/// </summary>
	private PopupPausedAfterSoftReset m_pausePopUp;
	private Coroutine m_pauseCoroutine;
	/// <summary>
	/// Once true, OnApplicationPause no longer tries to show the pause popup.
	/// </summary>
	private bool m_gameOver;
#endregion
	
	private void Awake()
	{
		GameEvents.StartedStroke += GameEvents_StartedStroke;
		GameEvents.FinishedStroke += GameEvents_FinishedStroke;
		GameEvents.NextWordStarted += HandleNextWordStarted;
		GameEvents.GameStarted += HandleGameStarted;
		GameEvents.GameOver += HandleGameOver;
		GameEvents.CorrectGuess += HandleCorrectGuess;
		CurrencyEvents.CurrencyUpdated += HandleCurrencyUpdated;
		m_animator = GetComponent<UIAnimator>();
		// Drawing stays off until GameStarted or NextWordStarted.
		EnableDrawing( false );


		m_playerName.text = SaveDataManager.GetString("PLAYER_NAME");
		m_ai1Name.text = GameScores.ai1Name;
		m_ai2Name.text = GameScores.ai2Name;
		m_ai3Name.text = GameScores.ai3Name;

		m_skipbuttonFlash = StartCoroutine(TryShowFlash());
	}

	private void Start()
	{
		ConfigSkipbuttonVisual();
	}

	private void HandleCurrencyUpdated(int obj)
	{
		ConfigSkipbuttonVisual();
	}
	
	private void OnDestroy()
	{
		GameEvents.StartedStroke -= GameEvents_StartedStroke;
		GameEvents.FinishedStroke -= GameEvents_FinishedStroke;
		GameEvents.NextWordStarted -= HandleNextWordStarted;
		GameEvents.GameStarted -= HandleGameStarted;
		GameEvents.GameOver -= HandleGameOver;
		GameEvents.CorrectGuess -= HandleCorrectGuess;
		CurrencyEvents.CurrencyUpdated -= HandleCurrencyUpdated;
		m_drawingArea.ClearDrawing();
	}
	
	private void GameEvents_StartedStroke()
	{
		if( m_newPaint )
		{
			m_newPaint = false;
			m_paintTip.PlayAnimation( ANIM_OUTRO );
		}
		// Channel 3 carries the drawing sound; FinishedStroke, EnableDrawing(false) and
		// OnClearPressed all stop it.
		MonoSingleton<AudioManager>.Instance.Play(AudioClips.DRAW, 3, 0ul, true, true );
	}
	
	private void GameEvents_FinishedStroke()
	{
		// Processing is deferred to Update instead of running here.
		m_drawingPendingToEvaluate = true;
		m_evaluationTimer = EVALUATION_TIME;

		MonoSingleton<AudioManager>.Instance.Stop(3);
	}
	
	private void HandleNextWordStarted()
	{
		EnableDrawing( true );

		// Stops the running loop first, so that two flash loops never run at once.
		if (m_skipbuttonFlash != null)
		{
			StopCoroutine(m_skipbuttonFlash);
			m_skipbuttonFlash = null;
		}

		m_skipbuttonFlash = StartCoroutine(TryShowFlash());
	}

	private IEnumerator TryShowFlash()
	{
		DrawItGameSettings settings = DrawItGameSettingsManager.Instance.GetGameSettings();
		// skipFlashTimer is in milliseconds; for example, 5000 gives a 5 second wait.
		yield return new WaitForSeconds(settings.gameplay.skipFlashTimer / 1000f);
		m_currencyButtons.TryShowSkipFlash();
		// Restarts itself and stores the new handle, which keeps the loop going indefinitely.
		m_skipbuttonFlash = StartCoroutine(TryShowFlash());
	}
	
	private void HandleGameStarted()
	{
		EnableDrawing( true );
	}
	
	private void HandleGameOver()
	{
		// Stops the flash loop through the newest handle.
		StopCoroutine(m_skipbuttonFlash);
		EnableDrawing( false );
		m_drawingArea.ClearDrawing();
		m_timeUp.gameObject.SetActive( true );

		// The final score is copied to GameScores, where code outside this class can read it.
		GameScores.playerScore = m_scoreCounter.GetScore();
		m_gameOver = true;
	}
	
	private void Update()
	{
		// Counts down the timer set by GameEvents_FinishedStroke and processes once when it
		// reaches zero.
		if( m_drawingPendingToEvaluate )
		{
			m_evaluationTimer -= Time.deltaTime;
			if( m_evaluationTimer <= 0f )
			{
				m_drawingPendingToEvaluate = false;
				m_drawingArea.OnProcessDrawing();
			}
		}
	}
	
	private IEnumerator ShowPausePopUpAfterDelay()
	{
		yield return new WaitForSeconds(PAUSE_DELAY);
		m_pausePopUp = PopupBase.ShowPopup<PopupPausedAfterSoftReset>( "Prefabs/PopUps/PopupPausedAfterSoftReset", null );
	}
	
	/// <summary>
	/// If an interstitial is allowed, clearing waits for the ad to close through
	/// ClearInterstitialClosed; otherwise the clear happens immediately.
	/// </summary>
	public void OnClearPressed()
	{
		bool show = MonoSingleton<AdsManager>.Instance.CanShowIntersitial("clear_button");
		
		if(show)
		{
			MonoSingleton<AdsManager>.Instance.TryToShowInterstitial("clear_button", ClearInterstitialClosed);
			m_pauseCoroutine = StartCoroutine(ShowPausePopUpAfterDelay());
		}
		else
		{
			ClearInterstitialClosed();
		}

		// Counted whether or not an ad is shown.
		GameScreen.ANALYTICS_CLEARS_USED++;

		MonoSingleton<AudioManager>.Instance.Stop(3);
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.CLEAR);
	}

	private void ClearInterstitialClosed()
	{
		m_drawingArea.ClearDrawing();

		// Stops a pause popup that is still pending; the handle itself is not cleared.
		if(m_pauseCoroutine != null)
		{
			StopCoroutine(m_pauseCoroutine);
		}
		
		if(m_pausePopUp)
		{
			m_pausePopUp.OnClosePressed();
			m_pausePopUp = null;
		}
		
		GameEvents.SendClearPressed();
	}

	/// <summary>
	/// The tally shows when the skip balance is above zero or video rewards are off; the video icon
	/// shows only when the balance is zero and video rewards are allowed.
	/// </summary>
	private void ConfigSkipbuttonVisual()
	{
		if (MonoSingleton<BankManager>.Instance.GetCurrencyBalance("skip") > 0 ||
			!AllowVideoRewardForSkip())
		{
			m_skipVideoIcon.SetActive(false);
			m_currencyButtons.ShowSkipTallyCount(true);
		}
		else
		{
			m_currencyButtons.ShowSkipTallyCount(false);
			m_skipVideoIcon.SetActive(true);	
		}
	}

	private bool AllowVideoRewardForSkip()
	{
		var settings = DrawItGameSettingsManager.Instance.GetGameSettings();
		return settings.gameplay.allowVideoRewardForSkip;
	}

	public void OnSkipPressed()
	{
		// The skip event is sent even when drawing is disabled; everything after it depends on
		// drawing being enabled.
		GameEvents.SendSkipPressed();
		
		if( IsDrawingEnabled() )
		{
			if (MonoSingleton<BankManager>.Instance.GetCurrencyBalance("skip") > 0)
			{
				m_drawingArea.ClearDrawing();
				EnableDrawing(false);
				m_skippedKangaroo.PlayIn();
				// Spends one skip through MutationHistoryManager.
				MonoSingleton<Kanga.MutationHistoryManager>.Instance.DoBankTransaction( "skip", -1, "use_skip");
				GameScreen.ANALYTICS_SKIPS_USED ++;
			}
			else
			{
				if (AllowVideoRewardForSkip())
				{
					// A device that has no reachable network gets the no-connection popup instead
					// of an ad.
					bool internetAccess = Application.internetReachability != NetworkReachability.NotReachable;
					
					if (internetAccess)
					{
						if (MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(IN_GAME_SKIP_REWARD))
						{
							MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(WatchVideoForSkipsCallback, IN_GAME_SKIP_REWARD);
							m_pauseCoroutine = StartCoroutine( ShowPausePopUpAfterDelay() );
						}
						else
						{
							EnableDrawing( false );
							m_drawingArea.HidePencil();
							// Init is given a key only when the device is online but no ad is
							// available; the offline popup is shown without it.
							PopupNoConnection.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", PopupClosedEnableDrawing).Init("PopupNoConnection.NoAdToShow");
						}
					}
					else
					{
						EnableDrawing( false );
						m_drawingArea.HidePencil();
						PopupNoConnection.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", PopupClosedEnableDrawing);
					}
				}
			}
			
			// Refreshes the skip visuals after any path, because the balance may have changed.
			ConfigSkipbuttonVisual();

			MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.SKIP);
		}
	}

	/// <summary>
	/// The option value is ignored; drawing is re-enabled only while the time-up screen is hidden.
	/// </summary>
	void PopupClosedEnableDrawing(int option)
	{
		if(m_timeUp.gameObject.activeSelf == false)
		{
			EnableDrawing( true );
		}
	}
	
	/// <summary>
	/// For any ad result, stops the pending pause coroutine and closes the pause popup.
	/// </summary>
	public void WatchVideoForSkipsCallback( AdsManager.VideoResult result )
	{
		if(m_pauseCoroutine != null)
		{
			StopCoroutine(m_pauseCoroutine);
		}
		
		if(m_pausePopUp)
		{
			m_pausePopUp.OnClosePressed();
			m_pausePopUp = null;
		}
		
		// Only a finished video grants the skip, and it does so without spending skip currency.
		if( result == AdsManager.VideoResult.Finished )
		{
			m_drawingArea.ClearDrawing();
			EnableDrawing( false );
			m_skippedKangaroo.PlayIn();
			
			GameScreen.ANALYTICS_SKIPS_USED ++;
			ConfigSkipbuttonVisual();
		}
	}
	
	/// <summary>
	/// Spends one key only when the key balance is above zero.
	/// </summary>
	public void OnUseKeyPressed()
	{
		if( MonoSingleton<BankManager>.Instance.GetCurrencyBalance( "key" ) > 0 )
			MonoSingleton<Kanga.MutationHistoryManager>.Instance.DoBankTransaction( "key", -1, "use_key");
	}
	
	private void EnableDrawing( bool enabled )
	{
		m_drawingEnabled = enabled;
		m_drawingArea.Enabled = enabled;
		if( enabled == false )
		{
			MonoSingleton<AudioManager>.Instance.Stop(3);
		}
	}
	
	public bool IsDrawingEnabled()
	{
		return m_drawingEnabled;
	}
	
	/// <summary>
	/// Plays the paint tip intro and applies the current m_drawingEnabled flag to the drawing area.
	/// </summary>
	private void IntroFinished()
	{
		m_newPaint = true;
		m_paintTip.PlayAnimation( ANIM_INTRO );
		m_drawingArea.Enabled = m_drawingEnabled;
	}
	
	private void HandleCorrectGuess()
	{
		m_drawingArea.ClearDrawing();

		m_scoreCounter.GiveScorePlayer();
		m_correctHand.PlayIn();

		HapticFeedbackManager.HEAVY_IMPACT_HAPTIC.Trigger();

		EnableDrawing( false );

		// Stops the flash loop so the skip button no longer flashes after a correct guess.
		StopCoroutine(m_skipbuttonFlash);
	}
	
	void OnApplicationPause(bool pause)
	{
		// The pause popup is requested only when none is open and the game is not over.
		if(pause && m_pausePopUp == null && m_gameOver == false)
		{
			PopupPausedAfterSoftReset.TryToShow();
		}
	}
}

/*
 * Shows the end-of-round standings for the player and three opponents, and pays out coins, XP and
 * optional ad rewards. Awake sorts the four scores and fills the four place rows, records the
 * player's coin and XP amounts, chooses between a skips offer and a double-coins offer, and sends
 * stats and save counters. The continue button and both ad buttons end in TransitionToHomeScreen.
 * Coins are paid once on each of these paths, and a second time when a double-coins ad finishes.
 * GetScore, GetPosBonus and SortByScore are static and are also used when the game ends.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Kanga;
using KangaObjects;
using Kanga.Market;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using UnityEngine;
using UnityEngine.UI;
using Core.Analytics;
using Core.Ads;
using Core.Audio;
using UI;
using DrawItGameSettings = DrawItServerObject.DrawItGameSettings;
using Param = Core.Analytics.Dispatcher.Param;

public class ResultsScreen : UI.Screen
{
    private const string DOUBLE_COINS = "DOUBLE_COINS_RESULTS";
    private const string EXTRA_SKIPS = "EXTRA_SKIPS";
    /// <summary>
    /// Animation state names played through m_uiAnimator.
    /// </summary>
    private const string ANIM_RESULTSSCREENINTRO = "ResultsScreenIntro";
    private const string ANIM_LEVELUPCURTAINSIN = "LevelUpCurtainsIn";
    private const string ANIM_XPIN = "XPIn";
    private const string ANIM_XPOUT = "XPOut";

    [Header("1st")]
    public Text m_firstPlaceName;
    public Text m_firstPlacePoints;
    public Text m_firstPlaceCoins;
    public Text m_firstPlaceBonus;
    public Image m_firstPlaceBG;
    [Header("2nd")]
    public Text m_secondPlaceName;
    public Text m_secondPlacePoints;
    public Text m_secondPlaceCoins;
    public Text m_secondPlaceBonus;
    public Image m_secondPlaceBG;
    [Header("3rd")]
    public Text m_thirdPlaceName;
    public Text m_thirdPlacePoints;
    public Text m_thirdPlaceCoins;
    public Text m_thirdPlaceBonus;
    public Image m_thirdPlaceBG;
    [Header("4th")]
    public Text m_forthPlaceName;
    public Text m_forthPlacePoints;
    public Text m_forthPlaceCoins;
    public Text m_forthPlaceBonus;
    public Image m_forthPlaceBG;
    [Header("Trophies")]
    public Animator m_firstTrophy;
    public Animator m_secondTrophy;
    public Animator m_thirdTrophy;
    public Animator m_forthTrophy;
    [Header("Button")]
    public GameObject m_skipsOfferButtonObject;
    public GameObject m_doubleOfferButtonObject;
    public Text m_continueButtonText;
    public Text m_playerEarnings;
    public Text m_skipRewardText;

    public Color m_playerColour;
    public Color m_aiColour;

    public GameObject m_fanfareObject;

    /// <summary>
    /// Set once a skips ad has returned, so leaving afterwards does not count as passing the offer.
    /// </summary>
    private bool m_skipsPressed;
    /// <summary>
    /// True when this visit showed the skips offer instead of double coins.
    /// </summary>
    private bool m_skipOffered;
    /// <summary>
    /// Skips the ad would grant, chosen in Awake from the SKIPS_PASSED count.
    /// </summary>
    private int m_skipsOffered;
    private List<ScoreCont> m_score;
    /// <summary>
    /// Coins for the player's place, set in Awake and paid by AwardCoins.
    /// </summary>
    private int m_playerCoinsEarned;
    /// <summary>
    /// The player's raw round score, converted to XP in AwardXP.
    /// </summary>
    private int m_playerPointsToAward;

    /// <summary>
    /// One row of the standings: score, display name, and whether it belongs to the player.
    /// </summary>
    public struct ScoreCont
    {
        public int score;
        public string nameOf;
        public bool isPlayer;
        public ScoreCont(int _score, string _name, bool _isPlayer)
        {
            score = _score;
            nameOf = _name;
            isPlayer = _isPlayer;
        }
    }

    /// <summary>
    /// Coins for a place are (place bonus + initialScore + points × scoreModifier) × scoreScalar,
    /// rounded; e.g. bonus 10, initial 5, points 20, modifier 0.5 and scalar 2 give (10 + 5 + 10) ×
    /// 2 = 50.
    /// </summary>
    public static int GetScore(int pos, int points)
    {
        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        float num = GetPosBonus(pos) + gameSettings.levelCompleteSettings.initialScore + points * gameSettings.levelCompleteSettings.scoreModifier;
        num *= gameSettings.levelCompleteSettings.scoreScalar;
        return Mathf.RoundToInt(num);
    }

    public static int GetPosBonus(int pos)
    {
        // pos is 1-based, so 1st place reads positionScore[0]; the array needs an entry for each
        // of the four places.
        pos--;
        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        float bonus = gameSettings.levelCompleteSettings.positionScore[pos];
        return Mathf.RoundToInt(bonus);
    }

    private void AwardXP(int points)
    {
        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        // XP is points × xpModifier × xpScalar, rounded; e.g. 20 points, modifier 1.5 and scalar 2
        // give 60.
        float xpAmount = points * gameSettings.xpSystemSettings.xpModifier;
        xpAmount *= gameSettings.levelCompleteSettings.xpScalar;
        int xp = Mathf.RoundToInt(xpAmount);
        XPManager.Instance.GiveXP(xp);
    }

    public void AnimEventAwardXP()
    {
        // A score of zero plays no XP animation and so awards no XP, since the award runs from
        // that animation's callback.
        if (m_playerPointsToAward > 0)
        {
            m_uiAnimator.PlayAnimation(ANIM_XPIN, StartXPFillCallback);
        }
    }

    private void StartXPFillCallback()
    {
        AwardXP(m_playerPointsToAward);
    }

    public void XPBarFillFinishedFill()
    {
        m_uiAnimator.PlayAnimation(ANIM_XPOUT, null);
    }

    protected override void Awake()
    {
        base.Awake();
        //get scores

        List<ScoreCont> scores = new List<ScoreCont>();
        // Same list and comparator that OpponentManager uses at game over, so both agree on the
        // player's place.
        scores.Add(new ScoreCont(GameScores.playerScore, SaveDataManager.GetString("PLAYER_NAME", string.Empty), true));
        scores.Add(new ScoreCont(GameScores.ai1Score, GameScores.ai1Name, false));
        scores.Add(new ScoreCont(GameScores.ai2Score, GameScores.ai2Name, false));
        scores.Add(new ScoreCont(GameScores.ai3Score, GameScores.ai3Name, false));
        // Highest score first; on a tie the player is placed after the opponent.
        scores.Sort(SortByScore);
        m_score = scores;

        // Rows are filled by place, and only the row holding the player sets the coin and XP
        // amounts and the player colour.
        m_firstPlaceName.text = scores[0].nameOf;
        m_firstPlacePoints.text = scores[0].score.ToString();
        m_firstPlaceCoins.text = GetScore(1, scores[0].score).ToString();
        m_firstPlaceBonus.text = "+" + GetPosBonus(1).ToString();
        if (scores[0].isPlayer)
        {
            m_firstTrophy.enabled = true;
            m_playerCoinsEarned = GetScore(1, scores[0].score);
            m_firstPlaceBG.color = m_playerColour;
            m_playerPointsToAward = scores[0].score;

            // Fanfare and its sound play only when the player comes first.
            m_fanfareObject.SetActive(true);
            AudioManager.Instance.PlayOneShot(AudioClips.FANFARE);
        }
        else
        {
            m_firstPlaceBG.color = m_aiColour;
        }

        m_secondPlaceName.text = scores[1].nameOf;
        m_secondPlacePoints.text = scores[1].score.ToString();
        m_secondPlaceCoins.text = GetScore(2, scores[1].score).ToString();
        m_secondPlaceBonus.text = "+" + GetPosBonus(2).ToString();
        if (scores[1].isPlayer)
        {
            m_playerCoinsEarned = GetScore(2, scores[1].score);
            m_secondTrophy.enabled = true;
            m_secondPlaceBG.color = m_playerColour;
            m_playerPointsToAward = scores[1].score;
        }
        else
        {
            m_secondPlaceBG.color = m_aiColour;
        }

        m_thirdPlaceName.text = scores[2].nameOf;
        m_thirdPlacePoints.text = scores[2].score.ToString();
        m_thirdPlaceCoins.text = GetScore(3, scores[2].score).ToString();
        m_thirdPlaceBonus.text = "+" + GetPosBonus(3).ToString();
        if (scores[2].isPlayer)
        {
            m_thirdTrophy.enabled = true;
            m_playerCoinsEarned = GetScore(3, scores[2].score);
            m_thirdPlaceBG.color = m_playerColour;
            m_playerPointsToAward = scores[2].score;
        }
        else
        {
            m_thirdPlaceBG.color = m_aiColour;
        }

        m_forthPlaceName.text = scores[3].nameOf;
        m_forthPlacePoints.text = scores[3].score.ToString();
        m_forthPlaceCoins.text = GetScore(4, scores[3].score).ToString();
        m_forthPlaceBonus.text = "+" + GetPosBonus(4).ToString();
        if (scores[3].isPlayer)
        {
            m_playerCoinsEarned = GetScore(4, scores[3].score);
            m_forthTrophy.enabled = true;
            m_forthPlaceBG.color = m_playerColour;
            m_playerPointsToAward = scores[3].score;
        }
        else
        {
            m_forthPlaceBG.color = m_aiColour;
        }

        m_playerEarnings.text = m_playerCoinsEarned.ToString();

        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();

        int skipBalance = BankManager.Instance.GetCurrencyBalance("skip");
        // At or below the threshold, skips are offered instead of doubled coins; the two offer
        // buttons are never shown together.
        if (skipBalance <= gameSettings.levelCompleteSettings.showSkipsOfferThreshold)
        {
            m_skipsOfferButtonObject.SetActive(true);
            m_doubleOfferButtonObject.SetActive(false);

            // SKIPS_PASSED counts visits where the skips offer was shown and left unused; once it
            // reaches skipOfferIncreaseCount it is reset and this visit offers
            // skipRewardAfterYNotPressed instead of the usual skipsReward.
            int skipsPassed = SaveDataManager.GetInt("SKIPS_PASSED", 0);
            if (skipsPassed >= gameSettings.levelCompleteSettings.skipOfferIncreaseCount)
            {
                SaveDataManager.SetInt("SKIPS_PASSED", 0);
                m_skipsOffered = gameSettings.levelCompleteSettings.skipRewardAfterYNotPressed;
            }
            else
            {
                m_skipsOffered = gameSettings.levelCompleteSettings.skipsReward;
            }

            m_skipRewardText.text = string.Format(TextManager.Get("ResultsScreen.SkipButton"), m_skipsOffered);
            m_skipOffered = true;

        }
        else
        {
            m_skipsOfferButtonObject.SetActive(false);
            m_doubleOfferButtonObject.SetActive(true);
        }

        // Stats are sent after the coin and XP amounts above are set, since the event reports
        // both.
        SendGameOverStats();

        // GAMES_PLAYED is the count OpponentManager compares against before allowing random
        // outlier opponents.
        IncreaseGamesPlayed();

        SetChallengeComplete();

        // Hidden at first; ShowContinueButton enables it after continueButtonDelay seconds.
        m_continueButtonText.enabled = false;
        StartCoroutine(ShowContinueButton());

        AudioManager.Instance.Stop(3);
    }

    private IEnumerator ShowContinueButton()
    {
        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        yield return new WaitForSeconds(gameSettings.levelCompleteSettings.continueButtonDelay);
        m_continueButtonText.enabled = true;
    }

    private void IncreaseGamesPlayed()
    {
        int gamesPlayed = SaveDataManager.GetInt("GAMES_PLAYED", 0);
        gamesPlayed++;
        SaveDataManager.SetInt("GAMES_PLAYED", gamesPlayed);
    }

    //region callbacks from ui
    public void OnContinuePressed()
    {
        // Coins are credited before leaving; the ad paths credit them on their own.
        AwardCoins();
        TransitionToHomeScreen();
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);
    }

    public void OnExtraSkipsPressed()
    {
        // Any reachability other than NotReachable counts as online; offline shows the
        // no-connection popup, while online with no ad available shows it with the NoAdToShow text
        // key.
        bool connection = Application.internetReachability != NetworkReachability.NotReachable;
        if (connection)
        {
            if (AdsManager.Instance.CanShowUserRequestedAd(EXTRA_SKIPS))
            {
                // The screen stays up until the callback runs; the callback credits the rewards
                // and leaves.
                AdsManager.Instance.ShowUserRequestedAd(WatchVideoForSkipsCallback, EXTRA_SKIPS);
            }
            else
            {
                 PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection").Init("PopupNoConnection.NoAdToShow");
            }
        }
        else
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);
    }

    public void OnExtraCoinsPressed()
    {
        bool connection = Application.internetReachability != NetworkReachability.NotReachable;
        if(connection)
        {
            if (AdsManager.Instance.CanShowUserRequestedAd(DOUBLE_COINS))
            {
                // The round's coins are paid before the ad plays, and a finished ad pays them
                // again in the callback, which is how they double.
                AwardCoins();
                AdsManager.Instance.ShowUserRequestedAd(WatchVideoForDoubleCallback, DOUBLE_COINS);
            }
            else
            {
                PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection").Init("PopupNoConnection.NoAdToShow");
            }
        }
        else
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);
    }

    private void TransitionToHomeScreen()
    {
        SaveDataManager.Instance.Save(false);
        // A visit counts as passed only if the skips offer was shown and no skips ad has returned.
        if (!m_skipsPressed && m_skipOffered)
        {
            int skipsPassed = SaveDataManager.GetInt("SKIPS_PASSED", 0);
            skipsPassed++;
            SaveDataManager.SetInt("SKIPS_PASSED", skipsPassed);
        }

        // An interstitial may show at the "after_results" location before the start screen
        // replaces this one.
        TryShowInterstitial("after_results");

        DrawItScreenManager.ReplaceAllScreens(DrawItScreenManager.Screen.START_SCREEN);

        DrawItSubscriptionManager.Instance.TryGiveVIPFreeCoins();
    }

    public void WatchVideoForDoubleCallback(AdsManager.VideoResult result)
    {
        // An unfinished ad pays nothing more, since the coins were already given when the button
        // was pressed.
        if(result != AdsManager.VideoResult.Finished)
        {
            
        }
        else
        {
            AwardCoins();

            int currentBalance = BankManager.Instance.GetCurrencyBalance("coin");
            
            var param = new List<Param>();
            param.Add(new Param("balance", currentBalance));
            // The earlier balance subtracts both coin payments; e.g. 20 coins earned and a balance
            // of 140 gives 100.
            param.Add(new Param("balance_before", currentBalance - (m_playerCoinsEarned * 2)));	
            Dispatcher.SendEvent("video_for_coins", param.ToArray());
        }

        

        TransitionToHomeScreen();
    }

    public void WatchVideoForSkipsCallback(AdsManager.VideoResult result)
    {
        // The round's coins are given for any ad result, the skips only for a finished ad.
        if(result != AdsManager.VideoResult.Finished)
        {
            AwardCoins();
        }
        else
        {
            AwardSkips();
            AwardCoins();

            int currentBalance = BankManager.Instance.GetCurrencyBalance("skip");

            var param = new List<Param>();
            param.Add(new Param("balance", currentBalance));
            // The earlier balance subtracts only the skips just granted.
            param.Add(new Param("balance_before", currentBalance - m_skipsOffered));	
            Dispatcher.SendEvent("vid_for_skips", param.ToArray());
        }

        // Set for every ad result, so leaving after an unfinished skips ad does not add to
        // SKIPS_PASSED.
        m_skipsPressed = true;

        TransitionToHomeScreen();
    }
    //endregion

    //region award player
    private void AwardCoins()
    {
        // Credits through MutationHistoryManager with "results_coins" as the transaction label.
        MutationHistoryManager.Instance.DoBankTransaction("coin", m_playerCoinsEarned, "results_coins");
    }

    private void AwardSkips()
    {
        MutationHistoryManager.Instance.DoBankTransaction("skip", m_skipsOffered, "results_skips");
    }

    //region interstitial
    private void TryShowInterstitial(string loc)
    {
        AdsManager.Instance.TryToShowInterstitial(loc);
    }
    //endregion

    protected override void Start()
    {
        base.Start();
        StartCoroutine(PlayBackgroundMusic());
    }

    private IEnumerator PlayBackgroundMusic()
    {
        // Menu music starts two seconds after the screen starts.
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.Play(AudioClips.MENU_MUSIC);
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Descending by score. On equal scores the player's entry sorts after the other one, and two
    /// opponents with equal scores compare as 0, so List.Sort, which is not stable, decides their
    /// order.
    /// </summary>
    public static int SortByScore(ScoreCont p1, ScoreCont p2)
    {
        if (p1.score > p2.score)
        {
            return -1;
        }
        if (p1.score < p2.score)
        {
            return 1;
        }
        if (p1.isPlayer)
        {
            return 1;
        }
        if (p2.isPlayer)
        {
            return -1;
        }
        return 0;
    }

    private void SendGameOverStats()
    {
        DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();

        var param = new List<Param>();
        // word_choice reports 1 for single-word mode and 2 otherwise.
        param.Add(new Param("time", gameSettings.gameplay.gameDuration / 1000));
        param.Add(new Param("word_choice", gameSettings.gameplay.singleWordOption ? 1 : 2));
        param.Add(new Param("score", GameScores.playerScore));
        param.Add(new Param("skips_used", GameScreen.ANALYTICS_SKIPS_USED));
        param.Add(new Param("clears_used", GameScreen.ANALYTICS_CLEARS_USED));
        param.Add(new Param("coins_earned", m_playerCoinsEarned));
        param.Add(new Param("coin_balance", BankManager.Instance.GetCurrencyBalance("coin")));
        param.Add(new Param("xp_level", XPManager.Instance.GetLevel()));
        // XP reported here is points × xpModifier only, without the xpScalar that AwardXP also
        // applies.
        float xpAwarded = m_playerPointsToAward * gameSettings.xpSystemSettings.xpModifier;
        param.Add(new Param("xp_awarded", xpAwarded));
        int packsCollected = 0;
        int totalPacks = 0;
        // Both counts are filled by reference; only the collected count is sent.
        WordPacksScreen.GetWordPacksOwnedAndTotal(ref packsCollected, ref totalPacks);
        param.Add(new Param("packs_collected", packsCollected));

        Dispatcher.SendEvent("drawit_game_over_stats", param.ToArray());
    }

    private void SetChallengeComplete()
    {
        // Each visit to this screen counts as one completed challenge, and the new total is passed
        // to the menu observer trigger.
        int completed = SaveDataManager.GetInt("CHALLENGES_COMPLETED", 0);
        completed++;
        SaveDataManager.SetInt("CHALLENGES_COMPLETED", completed);
        MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, completed);
    }
}

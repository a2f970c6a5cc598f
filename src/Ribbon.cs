/*
 * Shows the current pair of target words on a ribbon, plays its intro, skip and success
 * animations, and decides whether the robot's spoken guesses match those words. Awake subscribes
 * to the skip and robot-guess events and loads word pair zero. Animation events then drive the
 * flow: AnimEventGameStart or AnimEventCanDrawAgain open guessing, a match or a skip closes it,
 * and AnimEventChangeWords moves to the next index and loads the next pair. Every branch reads
 * singleWordOption from the game settings, which selects the single-word animations and limits
 * matching to word1. RobotGuesser calls IsCorrectGuess to check its predictions without changing
 * any state here.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Core.Utils;
using Core.Audio;
using Core.Localisation;
using Core.Analytics;

using UI;

public class Ribbon : MonoBehaviour
{
    private const string ANIM_RIBBONIIN = "RibbonIIn";
    private const string ANIM_RIBBONSUCCESS = "RibbonSuccess";
    private const string ANIM_RIBBONSKIPPED = "RibbonSkipped";
    private const string ANIM_RIBBONLOOP = "RibbonLoop";
    private const string ANIM_RIBBONINSINGLE = "RibbonInSingle";
    private const string ANIM_RIBBONSUCCESSSINGLE = "RibbonSuccessSingle";
	private const string ANIM_RIBBONSKIPPEDSINGLE = "RibbonSkippedSingle";
	private const string ANIM_DEFAULT = "Default";
	private const string ANIM_RIBBONLOOPSINGLE = "RibbonLoopSingle";

    public UIAnimator m_uiAnimator;

    public Text m_word1Text;
    public Text m_word2Text;
    public Text m_word1BigText;
    public Text m_word2BigText;
    
	/// <summary>
	/// Index passed to GetWordPair. It starts at 0 and grows by one on each AnimEventChangeWords.
	/// </summary>
	private int m_wordCount = 0;
    private DrawingDataParse.WordPair m_currentWordPair;

    private DrawingGuess m_machineThinksGuess;
    /// <summary>
    /// Stays false until the intro animation calls AnimEventGameStart, so robot guesses that arrive
    /// during the intro are ignored.
    /// </summary>
    private bool m_canReceiveGuesses = false;

    public void Awake()
    {
        GameEvents.TriggerSkipWord += HandleTriggerSkipWord;
        GameEvents.RobotSays += HandleRobotSays;


        // Loading the first pair here fills the texts before the intro animation plays. The word
        // count is still 0, so pair 0 is shown.
        GrabNextWords();

		DrawItServerObject.DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
		if(gameSettings.gameplay.singleWordOption)
		{
			m_uiAnimator.PlayAnimation(ANIM_RIBBONINSINGLE);
		}
		else
		{
			m_uiAnimator.PlayAnimation(ANIM_RIBBONIIN);
		}
    }

    public void OnDestroy()
    {
        GameEvents.TriggerSkipWord -= HandleTriggerSkipWord;
        GameEvents.RobotSays -= HandleRobotSays;
    }

    private void HandleTriggerSkipWord()
    {
		// Guessing is closed before the skipped animation starts, so a late robot guess cannot
		// score the word being skipped.
		m_canReceiveGuesses = false;
		DrawItServerObject.DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
		if(gameSettings.gameplay.singleWordOption)
		{
			m_uiAnimator.PlayAnimation(ANIM_RIBBONSKIPPEDSINGLE);
		}
		else
		{
			m_uiAnimator.PlayAnimation(ANIM_RIBBONSKIPPED);
		}
    }

    public void AnimEventChangeWords()
    {
        // The index is raised before loading, so the first change moves from pair 0 to pair 1.
        m_wordCount++;

        GrabNextWords();

        // Tells listeners such as RobotGuesser to drop any prediction tied to the previous words.
        GameEvents.SendClearRibbon();
    }

    public void DoTimerSound()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.COUNT_DOWN);
    }

    public void DoDrawSound()
    {
    }

    public void WordsInSound()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.WORDS_IN);
    }

    public void WordToBoardSound()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.WORDS_TO_BOARD);
    }

    private void GrabNextWords()
    {
        DrawingDataParse.WordPair currentWordPair = DrawingDataParse.Instance.GetWordPair(m_wordCount);

        WordAccessor word1Accessor = WordsManager.Instance.GetWordAccessor(currentWordPair.word1);
        WordAccessor word2Accessor = WordsManager.Instance.GetWordAccessor(currentWordPair.word2);

        m_word1Text.text = TextManager.Get(word1Accessor.m_localisationKey);
        m_word2Text.text = TextManager.Get(word2Accessor.m_localisationKey);

        // The big texts copy the normal ones, so both layouts show the same localised words.
        m_word1BigText.text = m_word1Text.text;
        m_word2BigText.text = m_word2Text.text;

        m_currentWordPair = currentWordPair;

        // Per-word usage counter stored under a key prefix plus the word ID. Word1 is counted in
        // both modes; for example, a stored 2 becomes 3.
        int timesUsed = SaveDataManager.GetInt("TIMES_WORD_USED_", word1Accessor.m_wordID, 0);
        SaveDataManager.SetInt("TIMES_WORD_USED_", word1Accessor.m_wordID, timesUsed+1 );

		DrawItServerObject.DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
		// In single-word mode word2 is still shown but not counted, in line with only word1 being
		// guessable there.
		if(gameSettings.gameplay.singleWordOption == false)
		{
			timesUsed = SaveDataManager.GetInt("TIMES_WORD_USED_", word2Accessor.m_wordID, 0);
        	SaveDataManager.SetInt("TIMES_WORD_USED_", word2Accessor.m_wordID, timesUsed+1 );
		}
    }

    public void AnimEventGameStart()
    {
        m_canReceiveGuesses = true;
        HapticFeedbackManager.LIGHT_IMPACT_HAPTIC.Trigger(false);
        GameEvents.SendGameStarted();
    }

    public void AnimEventCanDrawAgain()
    {
        m_canReceiveGuesses = true;
        HapticFeedbackManager.LIGHT_IMPACT_HAPTIC.Trigger(false);
        GameEvents.SendNextWordStarted();
    }

    private void HandleRobotSays(string guess)
    {
        // Closed on the first match or a skip, so repeated robot guesses cannot fire success for
        // a word that has already left. Reopened only by AnimEventCanDrawAgain.
        if (m_canReceiveGuesses)
        {
	        DrawItServerObject.DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        	if(gameSettings.gameplay.singleWordOption)
			{
				// Both sides go through ToLower, so the comparison ignores case and "Cat" matches
				// "cat".
				if (guess.ToLower() == m_currentWordPair.word1.ToLower())
				{
					m_canReceiveGuesses = false;
					m_uiAnimator.PlayAnimation(ANIM_RIBBONSUCCESSSINGLE);
                    GameEvents.SendCorrectGuessEvent();
				}
			}
			else
			{
				if (guess.ToLower() == m_currentWordPair.word1.ToLower() || guess.ToLower() == m_currentWordPair.word2.ToLower())
				{
					m_canReceiveGuesses = false;
					m_uiAnimator.PlayAnimation(ANIM_RIBBONSUCCESS);
                    GameEvents.SendCorrectGuessEvent();
				}
			}
        }
    }

    /// <summary>
    /// Uses the same matching rules as HandleRobotSays but changes no state and fires no events, so
    /// it can be called on every prediction. It returns false whenever nothing matches.
    /// </summary>
    public bool IsCorrectGuess(string guess)
    {
        DrawItServerObject.DrawItGameSettings gameSettings = DrawItGameSettingsManager.Instance.GetGameSettings();
        if (gameSettings.gameplay.singleWordOption)
        {
            if (guess.ToLower() == m_currentWordPair.word1.ToLower())
            {
                return true;
            }
        }
        else
        {
            if (guess.ToLower() == m_currentWordPair.word1.ToLower() || guess.ToLower() == m_currentWordPair.word2.ToLower())
            {
                return true;
            }
        }

        return false;
    }
}

/*
 * Turns the classifier's ranked guesses into a spoken prediction. HandleDrawGuess takes the top
 * guess, shows its localised name followed by a question mark and plays the predict animation.
 * That animation's event, AnimEventCheckPrediction, broadcasts the guess as RobotSays so that
 * Ribbon can score it. Once a correct guess is held in m_machineThinksGuess, later guesses are
 * ignored until a next-word, clear, skip or ribbon-clear event resets both guess fields. Game over
 * stops both the display and the broadcast.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Core.Utils;
using Core.Audio;
using Core.Localisation;

using UI;

public class RobotGuesser : MonoBehaviour
{
    private const string ANIM_DEFAULT = "Default";
    private const string ANIM_PREDICT = "Predict";

    public UIAnimator m_uiAnimator;

    public Ribbon m_ribbon;

    public Text m_guessText;
    
    /// <summary>
    /// Set only after a correct top guess. While it is set, it works as a lock that keeps the
    /// display on the right answer.
    /// </summary>
    private DrawingGuess m_machineThinksGuess;
    /// <summary>
    /// The last guess shown. It is compared by name so the predict animation does not replay for an
    /// unchanged top guess.
    /// </summary>
    private DrawingGuess m_lastGuess;

    private bool m_gameOver;

    private bool m_wasCorrectGuess;

    public void Awake()
    {
        GameEvents.DrawGuess += HandleDrawGuess;
        GameEvents.NextWordStarted += HandleNextWordStarted;
        GameEvents.GameOver += HandleGameOver;
        GameEvents.ClearPressed += HandleClearPressed;
        GameEvents.SkipPressed += HandleSkipPressed;
        GameEvents.ClearRibbon += HandleClearRibbon;
    }

    public void OnDestroy()
    {
        GameEvents.DrawGuess -= HandleDrawGuess;
        GameEvents.NextWordStarted -= HandleNextWordStarted;
        GameEvents.GameOver -= HandleGameOver;
        GameEvents.ClearPressed -= HandleClearPressed;
        GameEvents.SkipPressed -= HandleSkipPressed;
        GameEvents.ClearRibbon -= HandleClearRibbon;
    }

    private void HandleNextWordStarted()
    {
        m_machineThinksGuess = null;
        m_lastGuess = null;

        m_uiAnimator.PlayAnimation(ANIM_DEFAULT);
    }

    private void HandleClearPressed()
    {
        m_machineThinksGuess = null;
        m_lastGuess = null;

        m_uiAnimator.PlayAnimation(ANIM_DEFAULT);
    }

    private void HandleSkipPressed()
    {
        m_machineThinksGuess = null;
        m_lastGuess = null;

        m_uiAnimator.PlayAnimation(ANIM_DEFAULT);
    }

    private void HandleClearRibbon()
    {
        m_machineThinksGuess = null;
        m_lastGuess = null;

        m_uiAnimator.PlayAnimation(ANIM_DEFAULT);
    }

    private void HandleGameOver()
    {
        m_gameOver = true;
    }

    private void HandleDrawGuess(List<DrawingGuess> guesses)
    {
        if(!m_gameOver && m_machineThinksGuess == null)
        {
            // Only guesses[0], the top entry, is considered, so the list needs at least one
            // element.
            m_wasCorrectGuess = m_ribbon.IsCorrectGuess(guesses[0].name);
            if(m_wasCorrectGuess)
            {
                m_machineThinksGuess = guesses[0];
            }


            // For example, top guesses "cat", "cat", "dog" in a row animate twice: once on the
            // first "cat" and once on "dog".
            if(m_lastGuess == null || m_lastGuess.name != guesses[0].name)
            {
                m_lastGuess = guesses[0];
            
                WordAccessor guessWord = WordsManager.Instance.GetWordAccessor(m_lastGuess.name);

                string text = TextManager.Get(guessWord.m_localisationKey);
                m_guessText.text = text + "?";
                
                m_uiAnimator.PlayAnimation(ANIM_PREDICT);
            }
        }
    }

    public void AnimEventCheckPrediction()
    {
        if(!m_gameOver)
        {
            // Reads m_lastGuess, so it depends on HandleDrawGuess having set it before the predict
            // animation fires this event.
            GameEvents.SendRobotSays(m_lastGuess.name);

            if(m_wasCorrectGuess)
            {
                MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.CORRECT_ROBOT_GUESS);
            }
            else
            {
                MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.ROBOT_GUESS);
            }
        }
    }
}

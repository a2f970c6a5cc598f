/*
 * Keeps a running score and shows it in two texts. Each give method raises the count, writes it to
 * the target text at once and starts a point animation. The animation event AnimChangeNumber later
 * copies the count into the current-score text, so the visible number changes partway through the
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;
using Core.Utils;

public class ScoreCounter : MonoBehaviour
{
    private const string ANIM_OPPONENTPOINT = "OpponentPoint";
    private const string ANIM_POINT = "Point";
	private const string ANIM_DEFAULT = "Default";

    public Text m_currentScoreText;
    public Text m_toScoreText;

    public UIAnimator m_uiAnimator;

    public GameObject m_scorePillToHide;

	private int m_currentScore;

    protected void Awake()
    {
        m_currentScoreText.text = "0";
        m_toScoreText.text = "0";

        DrawItServerObject.DrawItGameSettings settings = DrawItGameSettingsManager.Instance.GetGameSettings();

        // The pill is optional and is hidden only when the settings turn off AI scores.
        if (m_scorePillToHide != null && settings.gameplay.showAIScores == false)
        {
            m_scorePillToHide.SetActive(false);
        }
    }

    public void GiveScore()
    {
        // Both give methods add one to the same counter; they differ only in which animation
        // plays.
        m_currentScore++;
        m_toScoreText.text = m_currentScore.ToString();
        m_uiAnimator.PlayAnimation(ANIM_OPPONENTPOINT);
    }

    public void GiveScorePlayer()
    {
        m_currentScore++;
        m_toScoreText.text = m_currentScore.ToString();
        m_uiAnimator.PlayAnimation(ANIM_POINT);
    }

    public void AnimChangeNumber()
    {
        m_currentScoreText.text = m_currentScore.ToString();
    }

    public int GetScore()
    {
        return m_currentScore;
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AIControl = DrawItServerObject.DrawItGameSettings.AISettings.AIControl;

/// <summary>
/// A computer opponent: it scores on its own counter at its control's pace, and at the end of the
/// round writes its score into its GameScores slot.
/// </summary>
public class AutoDrawingPlayer : MonoBehaviour
{
	[SerializeField] private ScoreCounter m_scoreCounter;
	/// <summary>
	/// 1 to 3: which opponent slot of GameScores this is.
	/// </summary>
	[SerializeField] private int m_opponentNumber;
	[SerializeField] private Image m_characterImage;

	private Coroutine m_drawing;

	public void StartDrawing( AIControl control )
	{
		m_drawing = StartCoroutine( Draw( control ) );
	}

	private IEnumerator Draw( AIControl control )
	{
		while( true )
		{
			yield return new WaitForSeconds( Random.Range( control.minTimeBetweenPoints, control.maxTimeBetweenPoints + 1 ) / 1000f );
			m_scoreCounter.GiveScore();
		}
	}

	public void StopDrawing()
	{
		StopCoroutine( m_drawing );
		int score = m_scoreCounter.GetScore();
		switch( m_opponentNumber )
		{
			case 1: GameScores.ai1Score = score; break;
			case 2: GameScores.ai2Score = score; break;
			default: GameScores.ai3Score = score; break;
		}
	}

	public void SetCharacter( CharacterThemeAccessor character )
	{
		m_characterImage.sprite = character.m_characterUnlock;
		m_characterImage.SetNativeSize();
	}
}

/*
 * Plays the In clip on its serialized UIAnimator when PlayIn is called.
 */
using UI;
using UnityEngine;

public class CorrectHand : MonoBehaviour
{
	private const string ANIM_IN = "In";

	[SerializeField] private UIAnimator m_uiAnimator;

	public void PlayIn()
	{
		m_uiAnimator.PlayAnimation( ANIM_IN );
	}
}

using UI;
using UnityEngine;

public class Kangaroo : MonoBehaviour
{
	private const string ANIM_IN = "In";

	[SerializeField] private UIAnimator m_uiAnimator;

	/// <summary>
	/// The word is skipped when the kangaroo's clip ends.
	/// </summary>
	public void PlayIn()
	{
		m_uiAnimator.PlayAnimation( ANIM_IN, GameEvents.SendTriggerSkipWord );
	}
}

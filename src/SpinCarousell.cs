/*
 * Plays the gacha spin sound and the spin-stopped sound as one-shots, using the same extra
 * arguments.
 */
using Core.Utils;
using Core.Events;
using Core.Debugging;
using Core.Audio;
using UnityEngine;

public class SpinCarousell : MonoBehaviour
{
    public void DoSpinSound()
    {
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.GACHA_SPIN, -1, 1.0f);
    }

	public void DoSpinFinishedSound()
	{
		MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.GACHA_STOPPED, -1, 1.0f);
	}
}

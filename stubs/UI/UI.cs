// Stand-in for the company framework's UI layer (UI): animators, screens and popups. No clip is
// drawn here; an animator keeps the clip's name and calls back when the clip ends.
using System;
using System.Collections;
using Core.Utils;
using UnityEngine;

namespace UI
{
	public class UIAnimator : MonoBehaviour
	{
		public const float CLIP_LENGTH = 1f;

		private Coroutine m_playing;

		public string CurrentAnimation { get; private set; }

		/// <summary>
		/// A new clip replaces the one playing; onComplete runs when the clip ends, on a later
		/// frame, never inside this call.
		/// </summary>
		public void PlayAnimation( string animationName, Action onComplete = null )
		{
			CurrentAnimation = animationName;
			StopCoroutine( m_playing );
			m_playing = StartCoroutine( Play( onComplete ) );
		}

		private IEnumerator Play( Action onComplete )
		{
			yield return new WaitForSeconds( CLIP_LENGTH );
			onComplete?.Invoke();
		}
	}

	public class Screen : BaseBehaviour
	{
		[SerializeField]
		protected UIAnimator m_uiAnimator;
	}

	public class PopupBase : MonoBehaviour
	{
		private Action<int> m_onClosed;

		/// <summary>
		/// Makes the popup object that the prefab at path would hold.
		/// </summary>
		public static T ShowPopup<T>( string path, Action<int> onClosed = null ) where T : PopupBase
		{
			T popup = new GameObject( path ).AddComponent<T>();
			popup.m_onClosed = onClosed;
			return popup;
		}

		public void OnClosePressed()
		{
			Destroy( gameObject );
			m_onClosed?.Invoke( 0 );
		}
	}
}

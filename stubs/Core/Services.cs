// Stand-ins for the company framework's services (Core.*). There is no sound device, ad network or
// analytics service here: audio remembers what each channel plays, ads show only when a test makes
// one available, analytics logs and keeps its events. Texts come from the game's strings file.
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Utils;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Audio
{
	public class AudioManager : MonoSingleton<AudioManager>
	{
		private readonly Dictionary<int, string> m_channels = new Dictionary<int, string>();

		public void Play( string clip, int channel = 0, ulong delay = 0, bool loop = false, bool restart = false )
		{
			m_channels[channel] = clip;
		}

		public void Stop( int channel )
		{
			m_channels.Remove( channel );
		}

		/// <summary>
		/// A one-shot is remembered on its channel, -1 by default.
		/// </summary>
		public void PlayOneShot( string clip, int channel = -1, float volume = 1f )
		{
			m_channels[channel] = clip;
		}

		public string GetPlaying( int channel )
		{
			return m_channels.TryGetValue( channel, out string clip ) ? clip : null;
		}
	}
}

namespace Core.Ads
{
	/// <summary>
	/// No ad network: by default no ad can be shown. A test sets m_adAvailable and m_videoResult;
	/// a shown ad stays open for AD_DURATION seconds before its callback runs.
	/// </summary>
	public class AdsManager : MonoSingleton<AdsManager>
	{
		public const float AD_DURATION = 1f;

		public enum VideoResult
		{
			Finished,
			Skipped,
			Failed
		}

		public bool m_adAvailable;
		public VideoResult m_videoResult = VideoResult.Finished;
		private bool m_bannerAds = true;

		public bool AreBannerAdsEnabled()
		{
			return m_bannerAds;
		}

		public void EnableBannerAds( bool enabled )
		{
			m_bannerAds = enabled;
		}

		public bool CanShowIntersitial( string location )
		{
			return m_adAvailable;
		}

		public bool TryToShowInterstitial( string location, Action onClosed = null )
		{
			if( m_adAvailable )
			{
				StartCoroutine( ShowAd( () => onClosed?.Invoke() ) );
			}
			return m_adAvailable;
		}

		public bool CanShowUserRequestedAd( string location )
		{
			return m_adAvailable;
		}

		public void ShowUserRequestedAd( Action<VideoResult> onFinished, string location )
		{
			StartCoroutine( ShowAd( () => onFinished( m_videoResult ) ) );
		}

		private IEnumerator ShowAd( Action onClosed )
		{
			yield return new WaitForSeconds( AD_DURATION );
			onClosed();
		}
	}
}

namespace Core.Analytics
{
	public static class Dispatcher
	{
		public class Param
		{
			public readonly string key;
			public readonly object value;

			public Param( string key, object value )
			{
				this.key = key;
				this.value = value;
			}
		}

		/// <summary>
		/// Every event sent, oldest first, with its parameters.
		/// </summary>
		public static readonly List<KeyValuePair<string, Param[]>> s_sent = new List<KeyValuePair<string, Param[]>>();

		public static void SendEvent( string name, params Param[] parameters )
		{
			s_sent.Add( new KeyValuePair<string, Param[]>( name, parameters ) );
			Debug.Log( "Analytics: " + name );
		}
	}
}

namespace Core.Localisation
{
	public static class TextManager
	{
		private static Dictionary<string, string> s_texts;

		/// <summary>
		/// The text from the game's strings file (Resources/strings.json); the key when missing.
		/// </summary>
		public static string Get( string key )
		{
			s_texts = s_texts ?? JsonConvert.DeserializeObject<Dictionary<string, string>>( Resources.Load<TextAsset>( "strings" ).text );
			return s_texts.TryGetValue( key, out string text ) ? text : key;
		}
	}
}

namespace Core.XP
{
	public class XPManager : MonoSingleton<XPManager>
	{
		public const int XP_PER_LEVEL = 100;

		public void GiveXP( int xp )
		{
			SaveDataManager.SetInt( "XP_TOTAL", SaveDataManager.GetInt( "XP_TOTAL" ) + xp );
		}

		public int GetLevel()
		{
			return 1 + SaveDataManager.GetInt( "XP_TOTAL" ) / XP_PER_LEVEL;
		}
	}
}

namespace Core.Debugging
{
	public static class Debugger
	{
		public enum Severity
		{
			MESSAGE
		}

		public enum Category
		{
			NETWORK
		}

		public static void Log( string message, Severity severity, Category category )
		{
			Debug.Log( category + " " + severity + ": " + message );
		}
	}
}

namespace Core.Events
{
	public static class CurrencyEvents
	{
		/// <summary>
		/// Carries the new balance of the currency that changed.
		/// </summary>
		public static event Action<int> CurrencyUpdated;

		public static void SendCurrencyUpdated( int balance )
		{
			CurrencyUpdated?.Invoke( balance );
		}
	}
}

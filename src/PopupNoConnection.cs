using Core.Localisation;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Says there is no connection, or what Init names.
/// </summary>
public class PopupNoConnection : PopupBase
{
	[SerializeField] private Text m_message;

	private void Awake()
	{
		m_message.text = TextManager.Get( "PopupNoConnection.NoConnection" );
	}

	public void Init( string key )
	{
		m_message.text = TextManager.Get( key );
	}
}

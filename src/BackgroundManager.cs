/*
 * A singleton that shows or hides its own GameObject; Init does nothing.
 */
using Core.Events;
using Core.Utils;
using UnityEngine;

public class BackgroundManager : MonoSingleton<BackgroundManager>
{
	protected override void Init()
	{}
	
	public void TurnBackgroundOn()
	{
		this.gameObject.SetActive( true );
	}
	
	public void TurnBackgroundOff()
	{
		this.gameObject.SetActive( false );
	}
}

using System;
using Core.Utils;

/// <summary>
/// Tells the menus what happened in a game, with a value such as a count.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE
	}

	public event Action<Triggers, int> TriggerFired;

	public void FireTrigger( Triggers trigger, int value )
	{
		TriggerFired?.Invoke( trigger, value );
	}
}

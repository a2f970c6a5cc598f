// Stand-ins for the device's haptics and the store's subscriptions. There is no vibration motor
// and no billing here: a haptic does nothing, and the player is never a subscriber.
public class HapticFeedbackManager
{
	public static readonly HapticFeedbackManager HEAVY_IMPACT_HAPTIC = new HapticFeedbackManager();
	public static readonly HapticFeedbackManager LIGHT_IMPACT_HAPTIC = new HapticFeedbackManager();

	public void Trigger( bool force = true )
	{
	}
}

public class DrawItSubscriptionManager : Core.Utils.MonoSingleton<DrawItSubscriptionManager>
{
	/// <summary>
	/// Only a subscriber gets free coins, and nobody subscribes here.
	/// </summary>
	public void TryGiveVIPFreeCoins()
	{
	}
}

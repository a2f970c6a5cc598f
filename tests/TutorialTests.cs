/*
 * Checks the tutorial screen's play flow and the background's doodle copy. Play stays disabled
 * until one clip length has run. Pressing it completes the tutorial, turns banner ads on, moves to
 * finding players, destroys the screen and sends tutorial_played as the first analytics event.
 */
using Core.Ads;
using Core.Analytics;
using UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial screen and the background.
/// </summary>
public class TutorialTests : EngineTest
{
	[Fact]
	public void PlayIsEnabledWhenTheVideoEndsAndCompletesTheTutorial()
	{
		TutorialScreen tutorial = GameScene.CreateTutorial();
		UnityEngine.UI.Button play = Field<UnityEngine.UI.Button>( tutorial, "m_playButton" );
		Engine.Frame();
		Assert.False( play.interactable );
		Assert.False( AdsManager.Instance.AreBannerAdsEnabled() );
		Assert.False( BackgroundManager.Instance.gameObject.activeSelf );

		Engine.Run( UIAnimator.CLIP_LENGTH );
		Assert.True( play.interactable );
		tutorial.OnPlayPressed();
		Assert.True( TutorialManager.IsTutorialCompleted() );
		Assert.True( AdsManager.Instance.AreBannerAdsEnabled() );
		Assert.Equal( DrawItScreenManager.Screen.FINDING_PLAYERS_SCREEN, DrawItScreenManager.CurrentScreen );
		Assert.False( tutorial );
		Assert.Equal( "tutorial_played", Dispatcher.s_sent[0].Key );
	}

	[Fact]
	public void TheBackgroundTurnsOffAndOnWithItsDoodles()
	{
		GameObject doodlesObject = new GameObject( "Doodles" );
		doodlesObject.transform.parent = BackgroundManager.Instance.transform;
		// m_bg is the template: adding the component makes exactly one copy under it. Turning the
		// background off and on hides and shows that copy in the hierarchy.
		BackgroundDoodles doodles = Engine.AddComponent<BackgroundDoodles>( doodlesObject, new { m_bg = new GameObject( "Doodle" ) } );
		Transform copy = doodles.transform.GetChild( 0 );
		Assert.Equal( 1, doodles.transform.childCount );

		BackgroundManager.Instance.TurnBackgroundOff();
		Assert.False( copy.gameObject.activeInHierarchy );
		BackgroundManager.Instance.TurnBackgroundOn();
		Assert.True( copy.gameObject.activeInHierarchy );
	}
}

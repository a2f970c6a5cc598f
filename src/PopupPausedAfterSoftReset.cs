using UI;

public class PopupPausedAfterSoftReset : PopupBase
{
	/// <summary>
	/// Shows the popup unless it is already open.
	/// </summary>
	public static void TryToShow()
	{
		if( !FindObjectOfType<PopupPausedAfterSoftReset>() )
		{
			ShowPopup<PopupPausedAfterSoftReset>( "Prefabs/PopUps/PopupPausedAfterSoftReset" );
		}
	}
}

/*
 * Game modes menu page whose only action of its own returns to the main page.
 */
using UnityEngine;

public class GamemodsPage : AbstractMenuPage
{
	public void GoHome ()
	{
		UIManager.Instance.ChangePage ((int)MenuPages.MainPage);
	}
}

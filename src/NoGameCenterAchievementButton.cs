/*
 * Opens NoGameCenter's achievements board each time the NoButton on this object triggers; if the
 * player isn't authenticated, authentication starts instead.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterAchievementButton")]
[RequireComponent(typeof(NoButton))]
public class NoGameCenterAchievementButton : MonoBehaviour
{
	private void OnButton()
	{
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.ShowAchievementsBoard();
		}
	}

	private void Start()
	{
		NoButton button = base.GetComponent<NoButton>();
		if (button != null)
		{
			button.HandleButtonTriggered += new NoButton.OnButtonUp(this.OnButton);
		}
	}
}

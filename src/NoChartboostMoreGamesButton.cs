/*
 * Opens the Chartboost more-apps page when the NoButton on this object triggers, and does nothing
 * if no NoChartboost instance exists.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Chartboost/NoChartboostMoreGamesButton")]
[RequireComponent(typeof(NoButton))]
public class NoChartboostMoreGamesButton : MonoBehaviour
{
	private void Awake()
	{
		NoButton button = base.GetComponent<NoButton>();
		button.HandleButtonTriggered += new NoButton.OnButtonUp(this.OnButtonTriggered);
	}

	private void OnButtonTriggered()
	{
		if (NoChartboost.sInstance != null)
		{
			NoChartboost.sInstance.ShowMore();
		}
	}
}

using UnityEngine;

[AddComponentMenu("Prisavio/Chartboost/NoChartboostMoreGamesButton")]
[RequireComponent(typeof(NoButton))]
public class NoChartboostMoreGamesButton : MonoBehaviour
{
	public NoChartboostMoreGamesButton()
	{
	}

	private void Awake()
	{
		NoButton component = base.GetComponent<NoButton>();
		component.HandleButtonTriggered += new NoButton.OnButtonUp(this.OnButtonTriggered);
	}

	private void OnButtonTriggered()
	{
		if (NoChartboost.sInstance != null)
		{
			NoChartboost.sInstance.ShowMore();
		}
	}
}

/*
 * Signs the player out through NoGameCenter whenever the NoButton on this object triggers, and
 * does nothing if no NoGameCenter instance exists.
 */
using UnityEngine;

[RequireComponent(typeof(NoButton))]
public class NoGameCenterSignOutButton : MonoBehaviour
{
	private void Awake()
	{
		base.GetComponent<NoButton>().HandleButtonTriggered += new NoButton.OnButtonUp(this.OnButtonTriggered);
	}

	private void OnButtonTriggered()
	{
		if (NoGameCenter.sInstance == null)
		{
			return;
		}
		NoGameCenter.sInstance.SignOut();
	}
}

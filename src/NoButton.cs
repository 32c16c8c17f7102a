/*
 * Raises HandleButtonTriggered when the UI Button on the same object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class NoButton : MonoBehaviour
{
	public delegate void OnButtonUp();

	public event OnButtonUp HandleButtonTriggered;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(OnClick);
	}

	void OnClick()
	{
		if (HandleButtonTriggered != null)
		{
			HandleButtonTriggered();
		}
	}
}

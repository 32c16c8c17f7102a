/*
 * Deletes every saved PlayerPrefs key when the NoButton on the same object raises
 * HandleButtonTriggered.
 */
using UnityEngine;

[RequireComponent(typeof(NoButton))]
public class NoDeletePrefsButton : MonoBehaviour
{
    void Awake()
    {
        NoButton b = GetComponent<NoButton>();

        b.HandleButtonTriggered += OnButton;
    }

    void OnButton()
    {
        // Delete the player's prefs.
        PlayerPrefs.DeleteAll();
    }
}

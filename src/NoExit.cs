/*
 * Quits the application when Escape is released, registering the handler with NoKey while enabled
 * and removing it when disabled.
 */
using UnityEngine;

public class NoExit : MonoBehaviour
{
    #region MonoBehavoiur Functions

    void OnEnable()
    {
        NoKey.AddEvent(KeyCode.Escape, NoKey.Type.kUp, OnKey);
    }

    void OnDisable()
    {
        NoKey.RemoveEvent(KeyCode.Escape, NoKey.Type.kUp, OnKey);
    }

    #endregion
    #region Private Functions

    void OnKey()
    {
        Debug.Log("NoExit:Quit");

        // The log line prints even when the object is inactive in the hierarchy; only the quit is
        // skipped.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        Application.Quit();
       
    }

    #endregion
}

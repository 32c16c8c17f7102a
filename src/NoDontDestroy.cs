/*
 * Keeps its game object alive across scene loads from Awake onward.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Utility/NoDontDestroy")]
public class NoDontDestroy : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}

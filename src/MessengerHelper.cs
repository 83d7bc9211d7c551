/*
 * Persistent object that calls Messenger.Cleanup each time it is disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(base.gameObject);
    }

    public void OnDisable()
    {
        Messenger.Cleanup();
    }
}

/*
 * Keeps one persistent xData component alive across scene loads and saves all xDataPrefs whenever
 * the app pauses, quits, or the component is destroyed.
 */
using UnityEngine;

public class xData : MonoBehaviour
{
    static public xData Instance { get; private set; }

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;

            DEBUG.LogWithTag("xData", string.Format("[{0}] Instantiate.", name));
            DEBUG.LogWithTag("xData", string.Format("[{0}]", xDataPrefs.UniqueIdentifier));

            DontDestroyOnLoad(gameObject);

        }
        else
        {
            DEBUG.LogWarningWithTag("xData", "Already instantiated.");

            // Removes only this duplicate component, not its GameObject; its OnDestroy still
            // triggers a save.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        xDataPrefs.SaveAll(true);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            xDataPrefs.SaveAll(true);
        }
    }

    void OnApplicationQuit()
    {
        xDataPrefs.SaveAll(true);
    }
}

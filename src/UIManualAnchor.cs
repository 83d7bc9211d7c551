/*
 * Re-runs the sibling UIRect's anchor update on Start, on each later enable, and whenever an
 * OnLocalize message arrives.
 */
using UnityEngine;

public class UIManualAnchor : MonoBehaviour
{
    bool mStarted = false;

    void OnEnable() { if (mStarted) OnLocalize(); }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        OnManualTrigger();
    }

    void OnManualTrigger()
    {
        UIRect rect = GetComponent<UIRect>();
        rect.ResetAndUpdateAnchors();
    }
}

/*
 * PlayMaker action that writes an int into xDataPrefs under the key alone, or under index plus key
 * when index is non-empty. A value left as None removes that entry instead of writing it. A None
 * or empty key does nothing, and Finish is called after the single attempt.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("xDataPrefs")]
public class xDataPrefsSetInt : FsmStateAction
{
    public FsmString index;
    public FsmString key;
    public FsmInt value;

    public override void Reset()
    {
        index = null;
        key = null;
        value = null;
    }

    public override void OnEnter()
    {
        if (!key.IsNone && !string.IsNullOrEmpty(key.Value))
        {
            if (index.IsNone || string.IsNullOrEmpty(index.Value))
            {
                if (value.IsNone)
                {
                    xDataPrefs.Remove(key.Value);
                }
                else
                {
                    xDataPrefs.Set(key.Value, value.Value);
                }
            }
            else
            {
                if (value.IsNone)
                {
                    xDataPrefs.Remove(index.Value, key.Value);
                }
                else
                {
                    xDataPrefs.Set(index.Value, key.Value, value.Value);
                }
            }
        }

        Finish();
    }
}

/*
 * PlayMaker action that reads an int from xDataPrefs into a variable, using index plus key when
 * index is non-empty and the key alone otherwise. The variable's current value is the default, or
 * 0 when it is None. A None or empty key skips the read.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("xDataPrefs")]
public class xDataPrefsGetInt : FsmStateAction
{
    public FsmString index;
    public FsmString key;
    [UIHint(UIHint.FsmInt)]
    public FsmInt variable;

    public override void Reset()
    {
        index = null;
        key = null;
        variable = null;
    }

    public override void OnEnter()
    {
        if (!key.IsNone && !string.IsNullOrEmpty(key.Value))
        {
            if (index.IsNone || string.IsNullOrEmpty(index.Value))
            {
                variable.Value = xDataPrefs.Get<int>(key.Value, variable.IsNone ? 0 : variable.Value);
            }
            else
            {
                variable.Value = xDataPrefs.Get<int>(index.Value, key.Value, variable.IsNone ? 0 : variable.Value);
            }
        }
        Finish();
    }
}

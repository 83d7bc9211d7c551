/*
 * PlayMaker action that reads a bool from xDataPrefs into a variable, using index plus key when
 * index is non-empty and the key alone otherwise. The variable's current value is the default, or
 * false when it is None. A None or empty key skips the read.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("xDataPrefs")]
public class xDataPrefsGetBool : FsmStateAction
{
    public FsmString index;
    public FsmString key;
    [UIHint(UIHint.FsmBool)]
    public FsmBool variable;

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
                variable.Value = xDataPrefs.Get<bool>(key.Value, !variable.IsNone ? variable.Value : false);
            }
            else
            {
                variable.Value = xDataPrefs.Get<bool>(index.Value, key.Value, !variable.IsNone ? variable.Value : false);
            }
        }
        Finish();
    }
}

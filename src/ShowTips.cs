/*
 * Fills a label with one random localized tip, chosen from the Tips-prefixed localization keys,
 * then finishes at once.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;

[ActionCategory("UI")]
public class ShowTips : FsmStateAction
{
    public UILabel tips;


    public ShowTips()
    {
    }


    public override void OnEnter()
    {
        int total = 0;
        foreach (var kvp in Localization.dictionary)
        {
            if (kvp.Key.StartsWith("Tips"))
            {
                total++;
            }
        }

        // Integer Random.Range excludes its maximum, so with 5 tip keys it picks one of Tips1 to
        // Tips5.
        tips.text = Localization.Format("lb-title-Tips", Localization.Get(string.Format("Tips{0}", Random.Range(1, total + 1))));

        this.Finish();
    }
}

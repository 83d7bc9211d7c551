/*
 * Shows each listed object only when the current map's LevelMode has neither the FruitTime nor the
 * FruitHP flag set, hides it otherwise, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("UI")]
    public class FruitLock : FsmStateAction
    {
        public GameObject[] gos;

        public override void OnEnter()
        {
            for (int i = 0; i < gos.Length; i++)
            {
                gos[i].SetActive((GameManager.CurrentPlayingGameMap.LevelMode & (LevelMode.FruitTime | LevelMode.FruitHP)) == 0);
            }
            Finish();
        }
    }
}

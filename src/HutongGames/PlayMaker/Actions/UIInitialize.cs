/*
 * In play mode, adds a UIStateChange to the owner when it has none, since UIBase.StateChange calls
 * it on every state change.
 */
using UnityEngine;



namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI初始化动作
    /// </summary>
    public class UIInitialize : UIBase
    {
        public override void Awake()
        {
            if (Application.isPlaying && !Fsm.GameObject.GetComponent<UIStateChange>())
            {
                Fsm.GameObject.AddComponent<UIStateChange>();
            }
        }
    }
}

// Stand-in for PlayMaker's ActionHelpers, FsmTime and HutongGames.Extensions: finding an FSM on a GameObject by name, real time.
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public static class ActionHelpers
    {
        // The PlayMakerFSM on the object with this FsmName, or null.
        public static PlayMakerFSM GetGameObjectFsm(GameObject go, string fsmName)
        {
            if (go == null) return null;
            foreach (PlayMakerFSM f in go.GetComponents<PlayMakerFSM>())
                if (f.FsmName == fsmName) return f;
            return null;
        }
    }

    public static class FsmTime
    {
        public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
    }
}

namespace HutongGames.Extensions
{
    public static class GameObjectExtensions
    {
        public static PlayMakerFSM GetGameObjectFsm(this GameObject go, string fsmName)
        {
            return ActionHelpers.GetGameObjectFsm(go, fsmName);
        }
    }
}

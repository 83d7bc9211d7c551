// Stand-in for PoolManager's despawn action for PlayMaker (HutongGames.PlayMaker.Actions): the owner goes back to its pool.
using PathologicalGames;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Scene-graph glue (PoolManager's despawn action): the owner goes back to the pool named poolName.</summary>
    public class Despawn : FsmStateAction
    {
        public string poolName;
        public override void OnEnter() { PoolManager.Pools[poolName].Despawn(Owner.transform); Finish(); }
    }
}

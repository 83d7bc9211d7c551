// Stand-in for PoolManager's despawn action for PlayMaker (HutongGames.PlayMaker.Actions): the owner goes back to the monster pool.
using PathologicalGames;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>Scene-graph glue (PoolManager's despawn action): the owner goes back to the monster pool.</summary>
    public class Despawn : FsmStateAction
    {
        public override void OnEnter() { PoolManager.Pools["POOL_MONSTERS"].Despawn(Owner.transform); Finish(); }
    }
}

/*
 * A hostage variant of MonsterInfo that skips the base setup, spawn and teardown. Start only finds
 * the FSM whose name ends in Main, and TakeDamage sends it GetHurt without changing any health.
 */
using UnityEngine;

public class HostageInfo : MonsterInfo {

	protected override void Awake()
	{
	}
	
	protected override void Start()
	{
		PlayMakerFSM[] playmakerFSMs = gameObject.GetComponents<PlayMakerFSM>();
        for(int i=0; i<playmakerFSMs.Length; i++)
        {
            if(playmakerFSMs[i].FsmName.EndsWith("Main"))
            {
				fsmMainCompo = playmakerFSMs[i];
			}
		}
	}

	public override void TakeDamage(float damage)
	{
		if(fsmMainCompo != null)
			fsmMainCompo.SendEvent("GetHurt");
	}
	
	public override void OnSpawned()
	{
	}
	
	public override void OnDespawned()
	{
	}
	
	public override void OnDestroy()
	{
	}
}

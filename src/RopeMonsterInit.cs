/*
 * When its state starts, sets up the owning monster: it exposes the related monster as the
 * carrier, moves the owner to the wave's first spawn point, and outputs a scale vector and the
 * attack-prepare time.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class RopeMonsterInit : FsmStateAction
{
	public FsmGameObject CarrierGO;
	public FsmVector3 SpawnPosition;
	public FsmVector3 ScaleVector;
	public FsmFloat AttackPrepare;

	private MonsterInfo monsterInfo;
	private float yScale = 24f;
	private float xzScale = 50f;

	public override void OnEnter()
	{
		monsterInfo = Owner.GetComponent<MonsterInfo>();

		if (monsterInfo.RelatedMonster != null)
		{
			CarrierGO.Value = monsterInfo.RelatedMonster.gameObject;
		}

		SpawnPosition.Value = monsterInfo.MonsterWave.SpawnPositionVector[0];

		Owner.transform.position = SpawnPosition.Value;

		// The y scale grows with spawn height: at y = 2 it is 2 × 24 = 48, with x and z fixed at
		// 50.
		ScaleVector.Value = new Vector3(xzScale, Owner.transform.position.y * yScale, xzScale);
		AttackPrepare.Value = monsterInfo.MonsterProp.AttackPrepare;

		Finish();
	}
}

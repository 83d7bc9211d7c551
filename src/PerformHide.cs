/*
 * Reloads the shared bullet counter once it is zero or below. The magazine size comes from the
 * owner's ally or monster properties, and the owner is found the same three ways the attack action
 * uses.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class PerformHide : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	public FsmInt bullets;

	AllyInfo allyInfo;
	MonsterInfo monsterInfo;
	MonsterInfo parentMonsterInfo;

	public override void OnEnter()
	{

		GameObject go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
		if (go == null)
		{
			return;
		}

		// While bullets remain the counter is left alone, so only an empty magazine is refilled.
		if (bullets.Value <= 0)
		{
			allyInfo = go.GetComponent<AllyInfo>();
			if (allyInfo != null)
			{
				bullets.Value = allyInfo.AllyProps.Bullets;
			}
			else if (GameController.Instance.AllLiveMonsters.ContainsKey(go))
			{
				monsterInfo = GameController.Instance.AllLiveMonsters[go];
				bullets.Value = monsterInfo.MonsterProp.Bullets;
			}
			else
			{
				parentMonsterInfo = GameController.Instance.AllLiveMonsters[go.transform.parent.gameObject];
				bullets.Value = parentMonsterInfo.MonsterProp.Bullets;
			}
		}

		Finish();
	}
}

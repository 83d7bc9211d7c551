/*
 * When the owning monster lands, removes it from the gliding list, so helicopter crashes stop
 * damaging it and restarts stop sending it KeepGlide.
 */
using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class ReachGround : FsmStateAction
{
	MonsterInfo monsterInfo;
	System.Collections.Generic.List<MonsterInfo> glideMonsters;

	public override void OnEnter()
	{
		monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
		glideMonsters = GameController.Instance.GlideMonsters;

		if (glideMonsters.Contains(monsterInfo))
		{
			glideMonsters.Remove(monsterInfo);
		}

		Finish();
	}
}

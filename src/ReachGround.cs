using HutongGames.PlayMaker;
using UnityEngine;
#pragma warning disable 153
#pragma warning restore 168

/// <summary>
/// Once a glider lands it leaves the glide list, so helicopter deaths no longer damage it.
/// </summary>
[ActionCategory("FPS")]
public class ReachGround : FsmStateAction
{
	MonsterInfo monsterInfo;
	System.Collections.Generic.List<MonsterInfo> infoList;

	public override void OnEnter()
	{
		monsterInfo = GameController.Instance.AllLiveMonsters[Owner];
		infoList = GameController.Instance.GlideMonsters;

		if (infoList.Contains(monsterInfo))
		{
			infoList.Remove(monsterInfo);
		}

		Finish();
	}
}

/*
 * Toggles camera lock-on: entering during a lock releases it and finishes, else it disables touch
 * look and targets the monster closest to the camera's forward direction. Each late update
 * replaces a dead or missing target, locks on and turns the camera toward its chest; exit clears
 * the target and restores touch look.
 */
#pragma warning disable 108,114
using System;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using com.lanbenex.ufps;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monsters")]
	public class TrackingAliveMonster : FsmStateAction
	{
		public FsmGameObject Player;
		
		MonsterInfo target;
		
		FPSCamera camera;
		
		/// <summary>
		/// An active lock is released and the action finished; otherwise a target is picked.
		/// </summary>
		public override void OnEnter()
		{
			if(FPSCameraLockTarget.Instance.IsLock)
			{
				FPSCameraLockTarget.Instance.Unlock();
				Finish();
				return;
			}
			camera = Player.Value.GetComponentInChildren<FPSCamera>();
			DoTrackingTargetMonster();
			NGUITouchLook.CanControlLook = false;
		}
		
		public override void OnLateUpdate()
		{
			if(target != null)
			{
				if(target.IsDead)
				{
					target = null;
				}
			}
			if(target == null)
			{
				DoTrackingTargetMonster();
			}
			if(target != null)
			{
				FPSCameraLockTarget.Instance.Lock(target);
				Quaternion chestRotation = Quaternion.LookRotation(target.ChestTransform.position - camera.Transform.position);
				// Lerping by deltaTime*10 covers about a sixth of the remaining turn per frame at
				// 60 fps (1/60 × 10).
				Quaternion newRotation = Quaternion.Lerp(camera.Transform.rotation, chestRotation, Time.deltaTime * 10);
				camera.Angle = newRotation.eulerAngles;
			}
		}
		
		public override void OnExit()
		{
			DoExit();
			NGUITouchLook.CanControlLook = true;
		}

		void DoExit()
		{
			target = null;
		}
		
		void DoTrackingTargetMonster()
		{
			select(MonsterInfo.Monsters);
		}
		
		void select(List<MonsterInfo> group)
		{
			int count = group.Count;
			if(count == 0) 
			{
				Finish();
				return;
			}
			if(count > 1)
			{
				// Sorts the shared MonsterInfo.Monsters list in place so the smallest angle from
				// camera forward to chest comes first.
				group.Sort(SortMonsterInfo);
			}
			target = group[0];
		}
		int SortMonsterInfo(MonsterInfo a,MonsterInfo b)
		{
			float degreeA = Vector3.Angle(camera.Transform.forward,a.ChestPosition - camera.Transform.position);
			float degreeB = Vector3.Angle(camera.Transform.forward,b.ChestPosition - camera.Transform.position);
			return Comparer<float>.Default.Compare(degreeA,degreeB);
		}
	}
}

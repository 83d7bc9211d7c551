/*
 * A pooled grenade that DoThrow sends along a path with a speed-based tween while it spins. While
 * it is spawned, it follows TimeManager's time scale through a callback. At the end of the path it
 * damages the player or an ally standing at the landing point, and despawns at the end of that
 * frame. Its despawn hook then stops the tweens, spawns the shared explosion effect, plays the
 * sound and counts the grenade in GameController's statistics. Slow-mode grenades slow time once
 * when they get near the path's third point, and highlight-mode grenades carry a HUD marker until
 * they despawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using DG.Tweening;

public class GrenadeInfo : MonoBehaviour {

	public AudioClip effectAudio;
	public Transform highLightUIprefab;
	
	protected Transform m_Transform;
	List<Vector3> path;
	float damage;
	Tween pathTween;
	Tween rotateTween;
	/// <summary>
	/// Static, so all grenades share one explosion prefab, loaded by the first one to wake.
	/// </summary>
	static ParticleSystem ExplosionPrefab;

	bool isSlow;
	Vector3 position;
	FruitData fuitData;
	Transform highLight;

	#region Unity Method
	void Awake()
	{
		if(ExplosionPrefab == null)
			ExplosionPrefab = GamingResourceManager.Load<ParticleSystem>(GlobalKeys.WeaponEffectPath + "Explosion");
		m_Transform = transform;
	}

	void Update()
	{
		// The distance is checked only every fifth frame. It reads path[2], so a slow-mode path
		// needs at least three points, and isSlow is cleared so the slowdown fires only once.
		if(Time.frameCount %5 == 0 && isSlow&&Vector3.Distance(m_Transform.position, path[2]) <13f)
		{
			isSlow=false;
			TimeManager.SlowTime(0.2f, 1,true);
		}
	}

	void OnSpawned()
	{
		TimeManager.Callback += OnTimeScaleChange;
		if(GameManager.CurrentPlayingGameMap.ChapterValue ==1 && GameManager.CurrentPlayingGameMap.UnLockIndex == 2)
		{
			HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("TutorialGrenade").Value = this;
		}
	}
	
	/// <summary>
	/// Despawning, not hitting the target, is what makes the explosion and sound and counts the
	/// grenade.
	/// </summary>
	void OnDespawned()
	{
		TimeManager.Callback -= OnTimeScaleChange;
		if(GameManager.CurrentPlayingGameMap.ChapterValue ==1 && GameManager.CurrentPlayingGameMap.UnLockIndex == 2)
		{
			HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("TutorialGrenade").Value = null;
		}
		if(pathTween != null)
		{
			pathTween.Kill(false);
		}
		if(rotateTween != null)
		{
			rotateTween.Kill(false);
		}
		PoolManager.Pools[GlobalKeys.POOL_WEAPON_EFFECTS].Spawn(ExplosionPrefab, m_Transform.position, m_Transform.rotation);
		if(effectAudio !=null)
		{
			Messenger.Broadcast<AudioClip>("PlayAudioEffect",effectAudio);
		}
		GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Grenade.ToString()].Value++;
	}
	#endregion

	void OnTimeScaleChange()
	{
		if(pathTween!=null&&pathTween.IsActive())
		{
			pathTween.timeScale = TimeManager.TimeScale;
		}
	}

	public FruitData CurrentFruitData { get { return fuitData; } set { fuitData = value; } }

	/// <summary>
	/// A null path gives no movement and no damage, though highlight mode still shows its marker.
	/// Otherwise the tween moves the grenade at 5 units per second, so a 20-unit path takes 4
	/// seconds at time scale 1, while the rotation spins it three full turns over 3 seconds.
	/// </summary>
	public void DoThrow(List<Vector3> movePath, float attack, MonsterInfo.AttackMode grenadeMode)
	{
		path = movePath;
		damage = attack;
		isSlow = grenadeMode == MonsterInfo.AttackMode.GrenadeSlow && path != null;
		if(grenadeMode == MonsterInfo.AttackMode.GrenadeHighLight)
		{
			ShowHightAt(transform);
		}
		
		if(path == null)
		{
			return;
		}
		if(pathTween != null)
		{
			pathTween.Kill(false);
		}
		
		pathTween = m_Transform.DOPath(path.ToArray(),5f,PathType.CatmullRom,PathMode.Full3D,5).SetSpeedBased().SetEase(Ease.Linear).OnComplete(ApplyDamage).OnKill(()=>{
			pathTween = null;
		});
		pathTween.timeScale = TimeManager.TimeScale;

		rotateTween = m_Transform.DORotate(new Vector3(1080f,0,0),3,RotateMode.FastBeyond360).SetEase(Ease.Linear).OnKill(() => {
			rotateTween = null;
		});
		rotateTween.timeScale = TimeManager.TimeScale;
	}

	/// <summary>
	/// In FruitHP levels the player always takes a flat 50, wherever the grenade lands. Elsewhere
	/// the landing point is lowered by 1.8 and must lie within 0.1 of the Target point or of one of
	/// the first two allies, in that order, so at most one target is hit.
	/// </summary>
	protected void ApplyDamage()
	{
		//搜索半径内的玩家并且给与相应的伤害值
		if(GameController.Instance.CurrentPlayingMap.LevelMode == LevelMode.FruitHP)
		{
			GameController.Instance.PlayerDamageHandler.Damage(50);
		}
		else
		{
			position=m_Transform.position;
			position-=new Vector3(0,1.8f,0);
			if(Vector3.Distance(position,GameController.Instance.AllPositions["Target"].position)<0.1f)
			{
				if(GameController.Instance.PlayerDamageHandler!=null)
				{
					GameController.Instance.PlayerDamageHandler.Damage(damage);
				}
			}
			else if(AlliesController.Instance.AllAllies[0]!=null&&Vector3.Distance(position,AlliesController.Instance.AllAllies[0].Transform.position)<0.1f)
			{
				AlliesController.Instance.AllAllies[0].GetComponent<AllyInfo>().TakeDamage(damage);
			}
			else if(AlliesController.Instance.AllAllies[1]!=null&&Vector3.Distance(position,AlliesController.Instance.AllAllies[1].Transform.position)<0.1f)
			{
				AlliesController.Instance.AllAllies[1].GetComponent<AllyInfo>().TakeDamage(damage);
			}
		}
		StartCoroutine("Despawn");
	}

	/// <summary>
	/// Removes the marker and returns the grenade to the monster pool, which calls OnDespawned.
	/// </summary>
	IEnumerator Despawn()
	{
		yield return new WaitForEndOfFrame();
		HideAllHight();
		PoolManager.Pools[GlobalKeys.POOL_MONSTERS].Despawn(m_Transform);
	}

	void ShowHightAt(Transform transform)
	{
		if(highLightUIprefab != null)
		{
			highLight = PoolManager.Pools[GlobalKeys.POOL_UI_HUD].Spawn(highLightUIprefab, HUDRoot.go);
			highLight.localScale = Vector3.one;
			UIFollowTarget follow = highLight.GetComponent<UIFollowTarget>();
			follow.target = transform;
		}
	}

	public void HideAllHight()
	{
		if(highLight != null)
		{
			PoolManager.Pools[GlobalKeys.POOL_UI_HUD].Despawn(highLight);
			highLight = null;
		}
	}
}

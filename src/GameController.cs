/*
 * Runs one level: in Awake it resolves the player, creates the shared monster pool, binds each
 * statistic to a PlayMaker global, reads chapter, level and branch from the current map, collects
 * the scene's named points, and attaches either a FruitMode or a NormalMode component. Start then
 * places the player on the "Target" point a frame later. Monster waves and spawning are passed on
 * to the NormalMode singleton. The death of the last monster runs a slow-motion camera move that
 * ends in Victory, which hands the outcome to the PlayMaker gaming state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using HutongGames.PlayMaker;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

/// <summary>
/// 游戏主控制器，负责产生怪物，加载场景角色初始位置，诛杀分怪物，收集掉落道具，转场动画，通关检测等
/// </summary>
public class GameController : MonoBehaviour {
	
	//定义统计信息类型
	public enum StatisticalInfoType{MonstersNum, DestroyedCars, Coins, EXP, Diamond, Gatling, Revive, Health, Decelerate, Epinephrine, C4, Invincible, Grenade, Points};
	/// <summary>
	/// Set in Awake, so other scripts can reach it from Start onward.
	/// </summary>
	public static GameController Instance{get;private set;}
	/// <summary>
	/// Inside an elevator level the map comes from ElevatorLevelManager; otherwise it is the map
	/// GameManager is playing.
	/// </summary>
	public virtual GameMapModel CurrentPlayingMap { get { return ElevatorLevelManager.Instance == null ? GameManager.CurrentPlayingGameMap : ElevatorLevelManager.Instance.CurrentMap; } }
	public bool IsLastMonster { get; set; }
	public bool CheckVictory { get; set; }
	public bool IsFruitMode { get; private set; }
	public bool IsInfinityMode{ get; private set; }
	public FPSEventHandler Player{get;private set; }
	public vp_FPPlayerDamageHandler PlayerDamageHandler { get; private set; }
	public vp_FPWeaponHandler PlayerWeaponHandler { get; private set; }
	public float PlayerMaxHealth { get; set; }
	public bool IsEpinephrineActive { get; set; }
	public bool IsPlayerInvincible { get; set; }
	public bool IsShowItemTip { get; set; }
	public Dictionary<string,Transform> AllPositions{get {return posDic;}}
	public Dictionary<Transform, C4Explosion> AllC4ExploPositions { get { return c4ExploPoints; } }
	public List<MonsterInfo> GlideMonsters{get;set;}
	public Dictionary<int,MonsterInfo> AllFruitMonsters{get{return allFruitMonsters;}}
	public Dictionary<GameObject,MonsterInfo> AllLiveMonsters{get{return allLiveMonsters;}}
	public int AllLiveMonsterCount{get{return allLiveMonsters.Count;}}
	public List<Transform> AllHelicopterAndTruck{get{return allHelicopterAndTruck;}}
	/// <summary>
	/// Passes the flag on to AlliesController; setting true also calls StartAttack each time, while
	/// false only clears the allies' flag.
	/// </summary>
	public bool OpenFire
	{
		get{return isOpenFire;}
		set
		{
			isOpenFire=value;
			if(isOpenFire)
			{
				AlliesController.Instance.OpenFire = true;
				AlliesController.Instance.StartAttack();
			}
			else
			{
				AlliesController.Instance.OpenFire = false;
			}
		}
	}
	/// <summary>
	/// Keys are StatisticalInfoType names, such as "Grenade", and each value is the live PlayMaker
	/// global, so incrementing Value here changes the shared statistic directly.
	/// </summary>
	public Dictionary<string,FsmInt> StatisticalInfo { get { return infoDic; } }
	/// <summary>
	/// Values are model-name fragments; "Drone" holds three names in one comma-separated string.
	/// </summary>
	public Dictionary<string,string> SpecialModelName{get { return specialNameDic; } }
	
	int chapterID;
	int levelID;
	int branchID;
	bool victory;
	bool isOpenFire;
	List<MonsterInfo> glideMonsters = new List<MonsterInfo>();
	

	Dictionary<GameObject,MonsterInfo> allLiveMonsters = new Dictionary<GameObject,MonsterInfo>();
	Dictionary<int, MonsterInfo> allFruitMonsters = new Dictionary<int, MonsterInfo>();
	Dictionary<string,Transform> posDic = new Dictionary<string, Transform>();
	Dictionary<Transform, C4Explosion> c4ExploPoints = new Dictionary<Transform, C4Explosion>();
	Dictionary<string,GameObject> monsterPrefabs = new Dictionary<string,GameObject>();
	Dictionary<string,FsmInt> infoDic = new Dictionary<string, FsmInt>();
	Dictionary<string ,string> specialNameDic = new Dictionary<string, string>();
	List<Transform> allHelicopterAndTruck = new List<Transform>();

	int childCount;
	int containerChildCount;

	#region Unity Method
	/// <summary>
	/// The steps run in a set order: the player's handlers are looked up from Player, chapterID and
	/// levelID must be set before GetAllPositionOfScene builds its name prefixes, and the mode
	/// component is added last, after the points exist.
	/// </summary>
	void Awake()
	{
		Instance = this;
		GlideMonsters = new List<MonsterInfo>();
		Player=FPSEventHandler.PlayerEventHandler;
		PlayerDamageHandler=Player.gameObject.GetComponent<vp_FPPlayerDamageHandler>();
		PlayerWeaponHandler = Player.gameObject.GetComponent<vp_FPWeaponHandler>();
		CreateEnemyPool();
		//初始化信息统计
		infoDic.Clear();
		// Each Add throws on a duplicate key, which is why the dictionary is cleared first.
		infoDic.Add(StatisticalInfoType.MonstersNum.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/EnemiesKilled"));
		infoDic.Add(StatisticalInfoType.DestroyedCars.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/DestroyedCars"));
		infoDic.Add(StatisticalInfoType.Coins.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Gold_EnemiesKilled"));
		infoDic.Add(StatisticalInfoType.EXP.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Exp_EnemiesKilled"));
		infoDic.Add(StatisticalInfoType.Diamond.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Diamons"));
		infoDic.Add(StatisticalInfoType.Gatling.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Gatling"));
		infoDic.Add(StatisticalInfoType.Revive.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Revive"));
		infoDic.Add(StatisticalInfoType.Health.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Health"));
		infoDic.Add(StatisticalInfoType.Decelerate.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Decelerate"));
		infoDic.Add(StatisticalInfoType.Epinephrine.ToString(),HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Epinephrine"));
		infoDic.Add(StatisticalInfoType.C4.ToString(), HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/C4"));
		infoDic.Add(StatisticalInfoType.Invincible.ToString(), HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Invincible"));
		infoDic.Add(StatisticalInfoType.Grenade.ToString(), HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Grenade"));
		infoDic.Add(StatisticalInfoType.Points.ToString(), HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/Statistics/Points"));
		//特殊模型名称
		specialNameDic.Clear();
		specialNameDic.Add("Ally", "ally");
		specialNameDic.Add("Monster", "monster");
		specialNameDic.Add("AttackComponent", "AttackComponent");
		specialNameDic.Add("Drone", "monster97,monster96,monster28");
		specialNameDic.Add("Truck", "monster98");
		specialNameDic.Add("Helicopter", "monster99");
		specialNameDic.Add("RopeMonster", "rope");
		specialNameDic.Add("Shield", "dunpai");
		specialNameDic.Add("Hostage", "hostage");
		
		chapterID=CurrentPlayingMap.ChapterValue;
		levelID=CurrentPlayingMap.UnLockIndex;
		branchID=CurrentPlayingMap.Branch;
		// LevelMode is a bit mask here: any map flagged FruitTime or FruitHP counts as fruit mode,
		// whereas infinity mode must match exactly.
		IsFruitMode = (CurrentPlayingMap.LevelMode & ( LevelMode.FruitTime | LevelMode.FruitHP )) != 0;
		IsInfinityMode = CurrentPlayingMap.LevelMode == LevelMode.Infinity;
		if(chapterID==1 && levelID==5)
		{
			IsShowItemTip = true;
		}
		else
		{
			IsShowItemTip = false;
		}
		TDAnalyticsPlugin.TrackingEventWithSingleParam("Levels",chapterID+"-"+levelID, "Start", "Enter");
		GetAllPositionOfScene(branchID);
		if(IsFruitMode)
		{
			gameObject.AddComponent<FruitMode>();
		}
		else
		{
			gameObject.AddComponent<NormalMode>();
		}
	}

	void Start()
	{
		StartCoroutine(PlayerPositionAndRotationCoroutine());
	}

	/// <summary>
	/// Waiting until the end of the first frame gives the player and mode components time to
	/// initialise before the move.
	/// </summary>
	IEnumerator PlayerPositionAndRotationCoroutine()
	{
		yield return new WaitForEndOfFrame();
		SetPlayerPositionAndEulerAngles(posDic["Target"].position,posDic["Target"].rotation);
		LevelCameraLimitation limit = null;
		// Camera limits are registered per start transform, so a level applies them only if one
		// was registered for its Target.
		if(LevelCameraLimitation.LevelLimitations.TryGetValue(posDic["Target"],out limit))
		{
			limit.SetLimitations();
		}
	}

	void OnDestroy()
	{
		//切换场景时发送停止所有音效的消息到AudioManager，停止当前音效的播放
		Messenger.Broadcast("StopAllAudioEffect");
	}
	#endregion

	#region Private Method
	//获得场景中只带目标点、起点、路径的Trans
	void GetAllPositionOfScene(int id)
	{
		Transform parentTransform = this.gameObject.transform;
		Transform childTransform;
		Transform container =null;
		childCount = parentTransform.childCount;
		for(int i = 0; i <childCount; i++)
		{
			childTransform = parentTransform.GetChild(i);
			if(childTransform != null)
			{
				if(childTransform.name.StartsWith("Target"+chapterID+"-"+levelID+"-"+id))
				{
					posDic.Add("Target",childTransform);
				}
				else if(childTransform.name.StartsWith("Ally"+chapterID+"-"+levelID+"-"+id))
				{
					if(!posDic.ContainsKey("Ally01"))
					{
						posDic.Add("Ally01",childTransform);
					}
					else if(!posDic.ContainsKey("Ally02"))
					{
						posDic.Add("Ally02",childTransform);
					}
				}
				else if(childTransform.name.EndsWith("PathFinder"))
				{
					container=childTransform;
				}
				else if(childTransform.name.StartsWith("C4Explosion"))
				{
					container=childTransform;
				}
			}
			if (container!=null) 
			{
				containerChildCount=container.childCount;
				for (int j = 0; j < containerChildCount; j++) 
				{
					childTransform=container.GetChild(j);
					if(childTransform!=null)
					{
						if(childTransform.name.StartsWith("C4Explosion"))
						{
							c4ExploPoints.Add(childTransform, childTransform.GetComponent<C4Explosion>());
						}
						else
						{
							posDic.Add(childTransform.name, childTransform);
						}
					}
				}
			}
			// Reset for every child, so a container's contents are read only on the pass that
			// found it.
			container=null;
		}
	}

	void SetPlayerPositionAndEulerAngles(Vector3 position, Quaternion rotation)
	{
		FPSEventHandler EventHandler = FPSEventHandler.PlayerEventHandler;
		if(EventHandler!=null)
		{
			EventHandler.SetPlayerPosition.Send.Invoke(position);
			EventHandler.SetPlayerRotation.Send.Invoke(rotation);
			EventHandler.Stop.Send.Invoke();
		}
	}

	/// <summary>
	/// Caches one Resources load per name, including a null result for a path that does not exist.
	/// </summary>
	GameObject GetMonsterPrefab(string modelName)
	{
		if(!monsterPrefabs.ContainsKey(modelName))
		{
			monsterPrefabs.Add(modelName,GamingResourceManager.Load<GameObject>("Prefabs/"+modelName));
		}
		return monsterPrefabs[modelName];
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// 寻路方法 从起点到终点的3 N维点集合
	/// </summary>
	/// <param name="sp">起始点</param>
	/// <param name="ep">终点.</param>
	public Vector3[] FindMoveNodes<T, E>(T sp, E ep)
	{
		Vector3 startPos=Vector3.zero;
		Vector3 endPos=Vector3.zero;
		if(sp is string)
		{
			startPos=posDic[sp.ToString()].position;
		}
		else if(sp is Vector3)
		{
			startPos=(Vector3)Convert.ChangeType(sp,typeof(Vector3));
		}
		if(ep is string)
		{
			endPos=posDic[ep.ToString()].position;
		}
		else if(ep is Vector3)
		{
			endPos=(Vector3)Convert.ChangeType(ep,typeof(Vector3));
		}
		List<Vector3> PathNodes = new List<Vector3>();
		PathNodes = WaypointPathfinder.Instance.FindPath(startPos,endPos);
		if(PathNodes.Count <= 0)
		{
			PathNodes.Add(endPos);
		}
		return PathNodes.ToArray();
	}

	/// <summary>
	/// 加载角色池
	/// </summary>
	void CreateEnemyPool()
	{
		if(!PoolManager.Pools.ContainsKey(GlobalKeys.POOL_MONSTERS))
		{
			// dontReparent keeps spawned monsters where the pool hands them out rather than moving
			// them under the pool object.
			SpawnPool pool = PoolManager.Pools.Create(GlobalKeys.POOL_MONSTERS);
			pool.dontReparent = true;
		}
	}

	/// <summary>
	/// Loads the prefab on first use and registers a prefab pool for it only if the monster pool
	/// has none yet.
	/// </summary>
	public void CreateMonsterPrefabPool(string name)
	{
		GameObject monsterPrefab = GetMonsterPrefab(name);
		if(PoolManager.Pools[GlobalKeys.POOL_MONSTERS].GetPrefabPool(monsterPrefab) ==null)
		{
			CreateMonsterPrefabPool(monsterPrefab.transform);
		}
	}

	/// <summary>
	/// Preloads 5 instances and, once despawned, trims the pool back down to 5.
	/// </summary>
	void CreateMonsterPrefabPool(Transform t)
	{
		PrefabPool pool = new PrefabPool(t);
		pool.cullDespawned=true;
		pool.cullAbove=5;
		pool.preloadAmount=5;
		PoolManager.Pools[GlobalKeys.POOL_MONSTERS].CreatePrefabPool(pool);
	}

	public void CreateMonsterWeaponsPrefabPool(string weaponId)
	{
		if(!string.IsNullOrEmpty(weaponId))
		{
			Transform weaponPrefab = MonsterInfo.GetWeaponPrefab(weaponId);
			if(PoolManager.Pools[GlobalKeys.POOL_MONSTERS].GetPrefabPool(weaponPrefab) ==null)
			{
				CreateMonsterPrefabPool(weaponPrefab);
			}
		}
	}

	/// <summary>
	/// The victory flag makes repeat calls do nothing, so the cutscene state is set at most once
	/// per level.
	/// </summary>
	public void Victory()
	{
		if(!victory)
		{
			victory = true;
			AlliesController.Instance.StopAttack();
			StartCoroutine(DoVictory());
		}
	}

	/// <summary>
	/// Waits one frame, then checks once a second while the player is reviving. It switches to the
	/// victory cutscene unless the state has become Loose.
	/// </summary>
	IEnumerator DoVictory()
	{
		yield return null;
		HeartBeatController.Instance.StopHeartBeatAudio();
		while (HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value ==
		       HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/5.Reviving").Value)
		{
			yield return new WaitForSeconds(1);
		}
		if(HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value != HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/6.Loose").Value)
		{
			HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value=HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/5.VictoryCutScene").Value;
		}
		yield return 0;
	}

	/// <summary>
	///  最后一个怪杀死时运行的慢镜头
	/// </summary>
	/// <param name="monsterTransform">怪物的Transform</param>
	public void OnLastMonsterDead(Transform monsterTransform)
	{

		Time.timeScale = 0.3f;
		TimeManager.TimeScale = 0.3f;
		HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value = -1;
		Camera cam = Camera.main;
		GameObject go = new GameObject("Cam");
		Camera cutsceneCam = go.AddComponent<Camera>();
		cutsceneCam.cullingMask = cam.cullingMask;
		cutsceneCam.clearFlags = cam.clearFlags;
		cutsceneCam.backgroundColor = cam.backgroundColor;
		cutsceneCam.farClipPlane = cam.farClipPlane;
		cutsceneCam.nearClipPlane = cam.nearClipPlane;
		cutsceneCam.fieldOfView = cam.fieldOfView;
		cutsceneCam.depth = cam.depth + 1;
		Transform cutsceneCamTrans = cutsceneCam.transform;
		Transform originalTrans = cam.transform;
		cutsceneCamTrans.position = originalTrans.position;
		cutsceneCamTrans.rotation = originalTrans.rotation;
		Vector3 targetPos = monsterTransform.position + new Vector3(0,1.5f,0);
		targetPos -= (targetPos - cutsceneCamTrans.position).normalized * 4;
		cutsceneCamTrans.DOMove( targetPos, 1 ).SetEase(Ease.InOutSine).SetUpdate(true).OnComplete(() =>
                {
			// The temporary camera object is destroyed only when an ElevatorLevelManager exists.
			if(ElevatorLevelManager.Instance != null)
			{
				vp_Timer.In(0.1f, delegate() {
					Destroy(go);
				});
			}
			vp_Timer.In(0.1f, OnCameraTweenComplete);
		});
		if(cutsceneCam.fieldOfView < 40)
		{
			// Only widens the view: a field of view under 40 is eased up to 40, and a wider one is
			// left as it is.
			DOTween.To(()=>cutsceneCam.fieldOfView,x=>cutsceneCam.fieldOfView=x, 40f, 1.6f).SetEase(Ease.InOutSine).SetUpdate(true);
		}
	}

	/// <summary>
	/// Restores normal time before Victory starts the cutscene state.
	/// </summary>
	void OnCameraTweenComplete()
	{
		Time.timeScale = 1f;
		TimeManager.TimeScale = 1f;
		Victory();
	}

	/// <summary>
	///  每波怪物生成时运行的方法
	/// </summary>
	public void DoMonsterWave()
	{
		NormalMode.Instance.DoMonsterWave();
	}

	/// <summary>
	/// 生成一个怪物方法
	/// </summary>
	/// <param name="monsterWave"> 一个怪物信息</param>
	/// <param name="spawnPos"> 生成位置</param>
	/// <param name="glideStartPos"> 滑翔怪物初始位置</param>
	public void InstantiateMonster(MonsterWaves monsterWave, Vector3 spawnPos, string glideStartPos)
	{
		NormalMode.Instance.InstantiateMonster(monsterWave,spawnPos,glideStartPos);
	}
	#endregion
}

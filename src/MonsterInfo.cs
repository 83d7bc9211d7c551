/*
 * Holds each monster's runtime state and behaviour. Spawned monsters are tracked in the static
 * Monsters list, and removal from GameController's AllLiveMonsters map can trigger victory. Health
 * lives in PlayMaker FSM variables rather than fields, so Start must find the Main, Move and
 * Attack FSMs before the damage and threat code can read them. Attack either applies hitscan or
 * melee damage directly, or throws a pooled grenade or fruit along a three-node arc. Damage shows
 * a pooled health bar that hides itself after three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterInfo : MonoBehaviour 
{
	/// <summary>
	/// OnSpawned adds every monster whose name lacks the rope-monster prefix. Entries leave when
	/// IsDead is set true, on despawn while alive, or on destroy.
	/// </summary>
	public static System.Collections.Generic.List<MonsterInfo> Monsters = new System.Collections.Generic.List<MonsterInfo>();
    public virtual Transform Transform { get; private set; }
    public virtual GameObject GameObject { get; private set; }
	
	public Vector3 ChestPosition { get { return ChestTransform.position; } }
	
	/// <summary>
	/// Falls back to the root transform when no Chest is assigned.
	/// </summary>
	public Transform ChestTransform { get { return (Chest == null) ? Transform : Chest; } }
	
	public Transform Chest;
	[HideInInspector]
	public Transform HealthBarPrefab;

	protected MonsterProps		monsterProp;
    protected UIHealthBarEnemy	healthBar;
	
	private RaycastHit			hit;
	private Vector3[]				moveNodesList;
	private MonsterWaves		monsterWave;
	
	protected PlayMakerFSM		fsmMainCompo;
	private PlayMakerFSM		fsmMoveCompo;
	private PlayMakerFSM		fsmAttackCompo;
	private bool				isDead		= false;
	private bool				isMoving	= false;
	
	/// <summary>
	/// Uses the second GroupHP entry when it exists and is positive, otherwise the first: {100,
	/// 250} gives 250 and {100, 0} gives 100. GroupHP needs at least one entry.
	/// </summary>
	public float MaxHP {
		get {
			float[]		hps	= monsterProp.GroupHP;
			
			if(hps.Length > 1 && hps[1] > 0.0f)
			{
				return hps[1];
			}
			
			return hps[0];
		}
	}
	
	private Vector3				targetPosition;
	
	private MonsterInfo.InitType initMode = MonsterInfo.InitType.Normal;

	private string glideStartPos;
		
	public enum AttackMode {
        Rifle		= 0,
        Melee		= 1,
        Grenade		= 2,
        GrenadeSlow	= 3,
        Sniper		= 4,
        Vehicle		= 5,
		GrenadeHighLight = 6,
    }
    
    public enum InitType {
        Normal		= 0,
        Patrol		= 1,
		Glide		= 2,
    }
    
    public enum PresetAnimation {
        Patrol		= 0,
        Idle_Stay	= 1,
        Audience	= 2,
        Speech		= 3,
        Table		= 4,
        Audience02	= 5,
        Push_Up		= 6,
        Dance01		= 7,
        Dance02		= 8,
    }
    	
	public MonsterProps MonsterProp
	{
		get
		{
			return monsterProp;
		}
		
		set
		{
			monsterProp	= value;
		}
	}
	
	private GameObject			ropeGO;
	/// <summary>
	/// Creates a new rope instance on every read; ropeGO is only loaded in Start.
	/// </summary>
	public GameObject			GenerateRope 	{ get { return GameObjectUtils.Instantiate(ropeGO); } }
	
	public MonsterWaves MonsterWave
	{
		get
		{
			return monsterWave;
		}
		
		set
		{
			monsterWave		= value;
		}
	}

	public Vector3[] MoveNodes
	{
		get
		{
			return moveNodesList;
		}
		
		set
		{
			moveNodesList 	= value;
		}
	}

	public PlayMakerFSM FSMMainCompo
	{
		get
		{
			return fsmMainCompo;
		}
		
		set
		{
			fsmMainCompo	= value;
		}
	}

	public PlayMakerFSM FSMMoveCompo
	{
		get
		{
			return fsmMoveCompo;
		}
		
		set
		{
			fsmMoveCompo	= value;
		}
	}
	
	public PlayMakerFSM FSMAttackCompo
	{
		get
		{
			return fsmAttackCompo;
		}
		
		set
		{
			fsmAttackCompo	= value;
		}
	}

	public bool IsDead
	{
		get
		{
			return isDead;
		}
		
		set
		{
			// Setting true drops the monster from Monsters; setting false does not add it back,
			// which only OnSpawned does.
			isDead = value;
			
			if(isDead)
			{
				Monsters.Remove(this);
			}
		}
	}

	public bool IsMoving
	{
		get
		{
			return isMoving;
		}
		
		set
		{
			isMoving 		= value;
		}
	}
	
	public MonsterInfo.InitType InitMode
	{
		get
		{
			return initMode;
		}
		
		set
		{
			initMode 		= value;
		}
	}

	public string GlideStartPosition
	{
		get
		{
			return glideStartPos;
		}
		
		set
		{
			glideStartPos 	= value;
		}
	}
	
	private MonsterWaves[]		currentWaveData = null;
	
	public MonsterWaves[] CurrentWaveData
	{
		get
		{
			return currentWaveData;
		}
		
		set
		{
			currentWaveData	= value;
		}
	}
	
	private MonsterInfo			relatedInfo		= null;
	
	public MonsterInfo RelatedMonster
	{
		get
		{
			return relatedInfo;
		}
		
		set
		{
			relatedInfo		= value;
		}
	}
	
	private vp_Timer.Handle		healthBarTimer	= new vp_Timer.Handle();
	
	/// <summary>
	/// Weights for the four GetThreat terms; all start at 1.
	/// </summary>
	private float				coefficientA	= 1.0f;
	private float				coefficientB	= 1.0f;
	private float				coefficientC	= 1.0f;
	private float				coefficientD	= 1.0f;
	
	public Transform WeaponPrefab
	{
        get { return GetWeaponPrefab(MonsterProp.WeaponId); }
	}
	
	/// <summary>
	/// Enemy guns are loaded by id from the Weapons/_Guns@Enemys resource folder.
	/// </summary>
	public static Transform GetWeaponPrefab(string weaponId)
	{
		return GamingResourceManager.Load<Transform>("Weapons/_Guns@Enemys/" + weaponId);
	}

	protected virtual void Awake()
	{
		// Caches transform and gameObject for the virtual properties, and finds the Grenade child
		// used as the throw origin.
		Transform       = transform;
		GameObject      = gameObject;
        grenadePos      = Transform.FindChildByName("Grenade");
		
		// The health-bar pool is created only if POOL_NGUI_HUD has none for this prefab yet, so
		// monsters that share a prefab share one pool.
		if(HealthBarPrefab != null && PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].GetPrefabPool(HealthBarPrefab) == null)
		{
            PathologicalGames.PrefabPool healthBarPool  = new PathologicalGames.PrefabPool (HealthBarPrefab);
                        healthBarPool.cullAbove         = 5;
                        healthBarPool.cullDespawned     = true;
                        healthBarPool.preloadAmount     = 5;
                        
			PathologicalGames.PoolManager.Pools["POOL_NGUI_HUD"].CreatePrefabPool(healthBarPool);
		}
	}
	
	protected virtual void Start()
	{
		// FSMs are classified by name suffix; if several share a suffix, the last one found wins.
		PlayMakerFSM[] playmakerFSMs = gameObject.GetComponents<PlayMakerFSM>();
        for(int i=0; i<playmakerFSMs.Length; i++)
        {
            if(playmakerFSMs[i].FsmName.EndsWith("Main"))
            {
				fsmMainCompo	= playmakerFSMs[i];
			}
			else if(playmakerFSMs[i].FsmName.EndsWith("Move"))
			{
				fsmMoveCompo	= playmakerFSMs[i];
			}

			else if(playmakerFSMs[i].FsmName.EndsWith("Attack"))
			{
				fsmAttackCompo	= playmakerFSMs[i];
			}
		}
		
		if(fsmAttackCompo == null)
		{
			// If no Attack FSM is found, it is taken from a child whose name GameController
			// supplies under the AttackComponent key.
			Transform AttackComponent = transform.FindChildByName(GameController.Instance.SpecialModelName["AttackComponent"]);
			
			if(AttackComponent != null)
			{
				fsmAttackCompo		= AttackComponent.GetComponent<PlayMakerFSM>();
			}
		}
        
        ropeGO      = GamingResourceManager.Load<GameObject>("Prefabs/rope");
		
		if(GameController.Instance.IsFruitMode)
		{
			// Fruit mode loads indices 0..7 as fruit and index 8 as the star box, so grenadePrefabs
			// positions match fruit types.
			for(int i=0; i<9; i++)
			{
				if(i < 8)
				{
					grenadePrefabs.Add(GamingResourceManager.Load <GameObject> ("Prefabs/fruit" + i).transform);
				}
				else
				{
					grenadePrefabs.Add(GamingResourceManager.Load <GameObject> ("Prefabs/starbox").transform);
				}
			}
		}
		else
		{
			grenadePrefabs.Add(GamingResourceManager.Load <GameObject> ("Prefabs/grenade").transform);
		}
    }
	
	public virtual void OnSpawned()
	{
		// Resets the dead flag so a pooled monster can be reused. The health bar is spawned under
		// the HUD root and bound to this monster.
		isDead      = false;
		
        if (!name.StartsWith(GameController.Instance.SpecialModelName["RopeMonster"]))
        {
			Monsters.Add(this);
        }
       
		if(HealthBarPrefab != null)
		{
			Transform healthBarTransform	= PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].Spawn(HealthBarPrefab, HUDRoot.go);
			healthBarTransform.localScale 	= Vector3.one;
			
			healthBar				= healthBarTransform.GetComponent<UIHealthBarEnemy>();
			healthBar.Target		= this;
		}
	}
	
	public virtual void OnDestroy()
	{
		// Removes the monster only if it is still listed, then runs the same live-map and victory
		// checks as a despawn.
		if(Monsters.Contains(this))
		{
			Monsters.Remove(this);
		}
		
		ClearMonster();
	}
	
	public virtual void OnDespawned()
	{
		if(healthBar != null)
		{
			PathologicalGames.PoolManager.Pools ["POOL_NGUI_HUD"].Despawn(healthBar.transform);
			healthBar        = null;
		}
		
		// A dead monster was already removed by the IsDead setter.
		if(!IsDead)
		{
			Monsters.Remove(this);
		}
		
		ClearMonster();
	}
	
	/// <summary>
	/// Removes this monster from the live map and checks two victory routes: no live monsters left
	/// while CheckVictory is set, or this being the last monster with carrier HP still above zero.
	/// </summary>
	private void ClearMonster()
	{
		if(GameController.Instance.AllLiveMonsters.ContainsKey(GameObject))
		{
			GameController.Instance.AllLiveMonsters.Remove(GameObject);
		}
		
		if(GameController.Instance.CheckVictory && GameController.Instance.AllLiveMonsters.Count <= 0)
		{
			GameController.Instance.Victory();
		}
		
		if(GameController.Instance.IsLastMonster && FSMMainCompo != null)
		{
			remainingCarrierHP     = FSMMainCompo.Fsm.Variables.FindFsmFloat("CurrentCarrierHP");
			
			if(remainingCarrierHP != null && remainingCarrierHP.Value > 0.0f)
			{
				GameController.Instance.Victory();
			}
		}
	}

	/// <summary>
	/// Filled in Start: one grenade prefab in normal mode, or nine prefabs in fruit mode.
	/// </summary>
	List<Transform> grenadePrefabs = new List<Transform>();
	/// <summary>
	/// Launch point for thrown projectiles, found in Awake.
	/// </summary>
	Transform grenadePos;

	public float GetThreat()
	{
		HutongGames.PlayMaker.FsmFloat hp          = new HutongGames.PlayMaker.FsmFloat();
		if (fsmMainCompo != null)
		   hp     = fsmMainCompo.Fsm.Variables.FindFsmFloat("CurrentHP") ?? hp;
		
		if (monsterProp != null && hp.Value > 0f) 
		{
			// Threat = A*Damage + B/HP + C*RunSpeed + D/distance to the Target position. With all
			// weights at 1, Damage 10, HP 50, RunSpeed 3 and distance 5 give 10 + 0.02 + 3 + 0.2 =
			// 13.22. Lower HP and a closer range raise the score.
			return coefficientA * monsterProp.Damage + coefficientB / hp.Value + 
				   coefficientC * monsterProp.RunSpeed + coefficientD / Vector3.Distance(GameController.Instance.AllPositions["Target"].position, Transform.position);
		}
		
		return 0f;
	}
	
	public void Attack(Vector3 originPos, Vector3 targetPos)
	{		
		if(monsterProp != null)
		{
			if(monsterProp.AttackMode == (int)AttackMode.Rifle || monsterProp.AttackMode == (int)AttackMode.Sniper || monsterProp.AttackMode == (int)AttackMode.Vehicle)
			{
				// For hitscan modes, the target is lowered 1.8 units and must land within 0.1 of
				// the player target or of an ally to deal damage. An aim point 1.8 above the
				// Target position hits the player.
				targetPos -= new Vector3(0, 1.8f, 0);
				
				//Attack player
				if(Vector3.Distance(targetPos, GameController.Instance.AllPositions["Target"].position) < 0.1f)
				{
					if(GameController.Instance.PlayerDamageHandler != null)
					{
						GameController.Instance.PlayerDamageHandler.Damage(MonsterProp.Damage);
					}
				}

				//Attack Ally1
				else if(AlliesController.Instance.AllAllies[0] != null && Vector3.Distance(targetPos, AlliesController.Instance.AllAllies[0].Transform.position) < 0.1f)
				{
					AlliesController.Instance.AllAllies[0].GetComponent<AllyInfo>().TakeDamage(monsterProp.Damage);
				}
				
				//Attack Ally2
				else if(AlliesController.Instance.AllAllies[1] != null && Vector3.Distance(targetPos, AlliesController.Instance.AllAllies[1].Transform.position) < 0.1f)
				{
					AlliesController.Instance.AllAllies[1].GetComponent<AllyInfo>().TakeDamage(monsterProp.Damage);
				}
			}
		
			else if(monsterProp.AttackMode == (int)AttackMode.Melee)
			{
				// Melee damages the player with no position check.
				if(GameController.Instance.PlayerDamageHandler != null)
				{
					GameController.Instance.PlayerDamageHandler.Damage(MonsterProp.Damage);
				}
			}
			
			else if(monsterProp.AttackMode == (int)AttackMode.Grenade || 
					monsterProp.AttackMode == (int)AttackMode.GrenadeSlow || 
					monsterProp.AttackMode == (int)AttackMode.GrenadeHighLight)
			{
				// Stored for ThrowGrenade and ThrowFruit, which take no arguments.
				targetPosition = targetPos;

				if(GameController.Instance.IsFruitMode)
				{
					ThrowFruit();
				}
				else
				{
					ThrowGrenade();
				}
			}
		}
	}
	
	void ThrowGrenade()
	{
		// Throws along three nodes: the start, the end, and a midpoint raised by a sixth of the
		// distance, so points 12 units apart give a 2-unit rise.
		Transform projectile		= PathologicalGames.PoolManager.Pools ["POOL_MONSTERS"].Spawn(grenadePrefabs[0]);
		projectile.position 		= grenadePos.position;
		
		List<Vector3>	arcNodes	= new List<Vector3>() {
										  			Vector3.zero,
													Vector3.zero,
													Vector3.zero
										  };
		arcNodes[0]			= projectile.position;
		arcNodes[2]			= targetPosition;
		arcNodes[1]			= ((projectile.position + targetPosition) * 0.5f) 
										+ new Vector3(0.0f, (Vector3.Distance(arcNodes[0], arcNodes[2]))/6.0f, 0.0f);

		// Grenades carry no fruit data; the field is reset because the projectile comes from a
		// pool.
		projectile.GetComponent<GrenadeInfo>().CurrentFruitData = null;
		projectile.GetComponent<GrenadeInfo>().DoThrow(arcNodes, monsterProp.Damage, (MonsterInfo.AttackMode)monsterProp.AttackMode);
    }
	
	private FruitData			fruitData		= null;
	public FruitData CurrentFruitData
	{
		get
		{
			return fruitData;
		}
		
		set
		{
			fruitData		= value;
		}
	}
	private FruitInfo			fruitInfo		= null;
	
	/// <summary>
	/// Needs CurrentFruitData set first. The arc rises by distance/4.5, higher than a grenade's:
	/// points 9 units apart give a 2-unit rise.
	/// </summary>
	void ThrowFruit()
	{
		Transform projectile	= null;
		
		// Type 9 maps to the last loaded prefab, the star box; other types index grenadePrefabs
		// directly.
		if(fruitData.Type == 9)
		{
			projectile			= 	PathologicalGames.PoolManager.Pools ["POOL_MONSTERS"].Spawn(grenadePrefabs[grenadePrefabs.Count-1]);
		}
		else
		{
			projectile			= 	PathologicalGames.PoolManager.Pools ["POOL_MONSTERS"].Spawn(grenadePrefabs[fruitData.Type]);
		}

		projectile.position 	= grenadePos.position;
		
		List<Vector3>	arcNodes	= new List<Vector3>() {
										  			Vector3.zero,
													Vector3.zero,
													Vector3.zero
										  };
		arcNodes[0]			= projectile.position;
		arcNodes[2]			= targetPosition;
		arcNodes[1]			= ((projectile.position + targetPosition) * 0.5f) 
										+ new Vector3(0.0f, (Vector3.Distance(arcNodes[0], arcNodes[2]))/4.5f, 0.0f);
		
		fruitInfo							= projectile.GetComponent<FruitInfo>();
		
		// Fruit prefabs receive the fruit data and deal no damage; a prefab without FruitInfo is
		// thrown as a 50-damage grenade.
		if(fruitInfo != null)
		{
			fruitInfo.CurrentFruitData		= fruitData;
			fruitInfo.DoThrow(arcNodes, 0, false);
		}
		else
		{
			projectile.GetComponent<GrenadeInfo>().DoThrow(arcNodes, 50, MonsterInfo.AttackMode.Grenade);
		}
	}
    
	/// <summary>
	/// Read by ClearMonster for the last-monster victory check.
	/// </summary>
	private HutongGames.PlayMaker.FsmFloat          remainingCarrierHP;
    
    public virtual void TakeDamage(float damage)
    {
        if (GameController.Instance.IsFruitMode)
            return;
		if(monsterProp != null && fsmMainCompo != null)
		{
			// Each HP variable is reduced only if the Main FSM defines it.
			HutongGames.PlayMaker.FsmFloat          carrierHP   = fsmMainCompo.Fsm.Variables.FindFsmFloat("CurrentCarrierHP");
			HutongGames.PlayMaker.FsmFloat          hp          = fsmMainCompo.Fsm.Variables.FindFsmFloat("CurrentHP");

			if (carrierHP != null)
			{
				carrierHP.Value -= damage;
			}
			
			if (hp != null)
			{
				hp.Value        -= damage;
			}
			
			ShowHealthBar();
            
			if(fsmMoveCompo != null)
			{
				// A hurt monster stops its movement FSM.
				fsmMoveCompo.enabled        = false;
			}
			
			fsmMainCompo.SendEvent("GetHurt");
			
			// The first damage of the level opens fire: every registered monster is sent GetHurt,
			// the next wave starts and time slows briefly.
			if(!GameController.Instance.OpenFire)
			{
				GameController.Instance.OpenFire = true;
				
				int lastIndex = Monsters.Count;
				while(--lastIndex >= 0)
				{
					// A monster spawned this frame has no main FSM until its Start.
					if(Monsters[lastIndex].FSMMainCompo != null)
					{
						Monsters[lastIndex].FSMMainCompo.SendEvent("GetHurt");
					}
				}
				
				GameController.Instance.DoMonsterWave();
																
				TimeManager.SlowTime(0.2f, 2.0f, true);
			}
		}
    }
    
   /// <summary>
   /// Sends GetHurt to the given FSM one frame later.
   /// </summary>
   private IEnumerator GetHurt(PlayMakerFSM fsm)
   {
		yield return 0;
		fsm.SendEvent("GetHurt");
   }
    
	/// <summary>
	/// Hits to a Truck body part reduce carrier HP, and all other hits reduce HP. Unlike
	/// TakeDamage, this needs fsmMainCompo and both variables to exist, and it disables the attack
	/// FSM rather than the move FSM.
	/// </summary>
	public virtual void TakeDamageWithCarrier(float damage, E_BodyPart type)
	{
		if(monsterProp != null)
		{
			HutongGames.PlayMaker.FsmFloat      carrierHP   = fsmMainCompo.Fsm.Variables.FindFsmFloat("CurrentCarrierHP");
			HutongGames.PlayMaker.FsmFloat      hp          = fsmMainCompo.Fsm.Variables.FindFsmFloat("CurrentHP");

			if (type == E_BodyPart.Truck)
			{
				carrierHP.Value -= damage;
			}
			else
			{
				hp.Value        -= damage;
			}
			
			ShowHealthBar();
						
			if(fsmAttackCompo != null)
			{
				fsmAttackCompo.enabled      = false;
			}
			
			fsmMainCompo.SendEvent("GetHurt");
		}
	}
    
    /// <summary>
    /// Each call restarts a three-second hide timer, so steady hits keep the bar up: hits at 0 s
    /// and 2 s hide it at 5 s. A dead monster's bar is not hidden by the timer.
    /// </summary>
    public void ShowHealthBar()
    {
        if(healthBar == null)
        {
            return;
        }
        
		healthBar.Show();
		
        if(healthBarTimer.Active)
        {
            healthBarTimer.Cancel();
        }
        
        vp_Timer.In (3f, delegate() {
			if(!IsDead && healthBar != null)
			{
				healthBar.Hide();
			}
		}, healthBarTimer);
		
		// Drops any pending hide when a scene loads.
		healthBarTimer.CancelOnLoad = true;
    }
}

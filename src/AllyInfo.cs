/*
 * Wraps one ally's GameObject and exposes its data rows, PlayMaker state machines and dead flag to
 * the controller. Attack resolves a shot: in mode 0 it rolls against the hit rate, raycasts, and
 * damages a live monster, while mode 2 only stores the target. TakeDamage and Revive drive the
 * main state machine through its CurrentHP variable and named events. Both need the main machine,
 * so they must run after Start or after FSMMainCompo is assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

using DG.Tweening;

public class AllyInfo : MonoBehaviour
{

	/// <summary>
	/// Reused as the out target of every raycast in Attack, so it holds the latest hit.
	/// </summary>
	private RaycastHit hit;
	private AllyProps allyProps;
	private AllySkills allySkills;
	private GameObject grenadeGO;
	private Vector3 targetPosition;
	private PlayMakerFSM fsmMainCompo, fsmAttackCompo;
	private bool isDead;

	/// <summary>
	/// Slot number, starting at 1; the controller overwrites it with the ally's index plus one.
	/// </summary>
	private int no = 1;
	private List<Tween> pathTweens = new List<Tween> ();
	private List<MonsterInfo> findEnemiesList = new List<MonsterInfo> ();
	private List<GameObject> grenades = new List<GameObject> ();
	private Dictionary<GameObject, Vector3> grndTargetPos = new Dictionary<GameObject, Vector3> ();

	/// <summary>
	/// Gets the transform.
	/// </summary>
	/// <value>The transform.</value>
	public Transform Transform{ get; protected set; }

	/// <summary>
	/// Gets the game object.
	/// </summary>
	/// <value>The game object.</value>
	public GameObject GameObject{ get; protected set;}

	/// <summary>
	/// Caches the component's own transform and GameObject once so callers read plain properties.
	/// </summary>
	public void Awake(){
		Transform = transform;
		GameObject = gameObject;
	}

	void Start ()
	{
		pathTweens.Clear ();
		grenades.Clear();
		grndTargetPos.Clear ();
		findEnemiesList.Clear ();
		// Only the first PlayMakerFSM on the object becomes the main machine; the attack machine
		// is not looked up here and must be assigned through FSMAttackCompo.
		fsmMainCompo = gameObject.GetComponent<PlayMakerFSM> ();
		grenadeGO = Resources.Load ("Prefabs/grenade") as GameObject;
	}

	public AllyProps AllyProps{
		get { return allyProps; }
		set { allyProps = value; }
	}

	public AllySkills AllySkills{ 
		get { return allySkills; }
		set { allySkills = value; }
	}

	public PlayMakerFSM FSMMainCompo{ 
		get { return fsmMainCompo; }
		set { fsmMainCompo = value; }
	}

	public PlayMakerFSM FSMAttackCompo{ 
		get { return fsmAttackCompo; }
		set { fsmAttackCompo = value; }
	}

	public List<MonsterInfo> FindEnemiesList{
		get { return findEnemiesList; }
		set { findEnemiesList = value; }
	}

	public bool IsDead{
		get { return isDead; }
		set { isDead = value; }
	}

	public int No{
		get { return no; }
		set { no = value; }
	}

	/// <summary>
    /// 攻击：按攻击模式分别处理射击、掷雷和抛物线攻击.
    /// </summary>
    /// <param name="originPos">Origin position.</param>
    /// <param name="targetPos">Target position.</param>
	public void Attack(Vector3 originPos, Vector3 targetPos) {
		if (allyProps != null) {
			// Mode 0 is a direct shot and HitRate is a percentage: with HitRate 70, the shot goes
			// ahead when Random.value is below 0.7.
			if (allyProps.AttackMode == 0) {
				// rapid
				if(UnityEngine.Random.value * 100 < allyProps.HitRate){
					if(Physics.Raycast(originPos, targetPos - originPos, out hit)){
						// The collider may belong to a child part, so its root object is the key
						// into the live-monster table; roots without AgentEnemy or missing from
						// that table take no damage.
						GameObject hitRoot = hit.collider.transform.root.gameObject;
						if(hitRoot.GetComponent<AgentEnemy>() && GameController.Instance.AllLiveMonsters.ContainsKey(hitRoot)){
							GameController.Instance.AllLiveMonsters[hitRoot].TakeDamage (allyProps.Damage);
						}
					}
				}
			} else if (allyProps.AttackMode == 1) {
                // velocity throw
            } else if (allyProps.AttackMode == 2) {
				// Ballistic Parabola
				targetPosition = targetPos;
			}
		}
	}

	public void TakeDamage(float damage){
		// HP lives in the main machine's CurrentHP float rather than in this component, so the
		// machine and this method share one value.
		FsmFloat fsmHP = fsmMainCompo.Fsm.Variables.FindFsmFloat ("CurrentHP");
		fsmHP.Value -= damage;
		// The dead flag is recomputed on each hit, so a hit that leaves HP above zero clears it.
		if (fsmHP.Value <= 0)
			isDead = true;
		else
			isDead = false;
		// The attack machine is stopped on every hit before GetHurt lets the main machine react.
		if(fsmAttackCompo != null)
			fsmAttackCompo.enabled = false;
		fsmMainCompo.SendEvent ("GetHurt");
	}

	public void Revive(){
		// FSMAttackCompo is used here without a null check, so it must be set before reviving.
		FSMMainCompo.enabled = false;
		FSMMainCompo.enabled = true;
		FSMAttackCompo.enabled = false;
		FSMMainCompo.SendEvent("OnRevive");
		IsDead = false;
		// Attack restarts only after IsDead is cleared, because the controller's StartAttack skips
		// dead allies.
		FSMMainCompo.SendEvent("StartAttack");
	}

}

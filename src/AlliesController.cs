using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// Singleton that creates the equipped allies, drives their PlayMaker FSMs and sums skill buffs
/// held as percentages.
/// </summary>
public class AlliesController : MonoBehaviour
{
	/// <summary>
	/// On allies effect change.
	/// </summary>
	public static event Action OnAlliesEffectChange;

	/// <summary>
	/// 战友CDR在规定时间内修复血量增幅.
	/// </summary>
	private float restoreHPFrequency;
	private float restoreHPBuff;

	protected static AlliesController m_Instance;
	protected AllyModel[] allyModel;
	protected AllyProps[] allyProps;
	protected AllySkills[] allySkills;

	/// <summary>
	/// 战友CDR在规定时间内攻击力增幅.
	/// </summary>
	private float attackBuff = 100;
	/// <summary>
	/// 战友CDR在规定时间内暴击概率增幅.
	/// </summary>
	private float criticalBuff = 100;
	/// <summary>
	/// 战友CDR在规定时间内弹药掉落概率增幅.
	/// </summary>
	private float ammoBuff = 100;
	/// <summary>
	/// Two slots, filled in the order the equipped allies are found.
	/// </summary>
	protected AllyInfo[] allAllies = new AllyInfo[2];
	protected bool isOpenFire;

	public static AlliesController Instance {
		get { return m_Instance; }
	}

	public AllyInfo[] AllAllies {
		get { return allAllies; }
	}

	public bool OpenFire {
		get { return isOpenFire; }
		set { isOpenFire = value; }
	}

	void Awake () {
		// A second controller destroys only its own component, not its GameObject, and skips all
		// loading below.
		if (m_Instance != null && m_Instance != this) {
			Destroy (this);
			return;
		} else {
			m_Instance = this;
		}

		// Current HP and Damage are written into a fresh copy of each AllyProps row before
		// CreateAllies hands them to allies; the store's rows keep their base values.
		allyModel = (AllyModel[])ItemsDataBase.Instance.items [ItemTypes.Ally];
		allyProps = new AllyProps[allyModel.Length];
		for(int i=0; i<allyProps.Length; ++i){
			allyProps [i] = DatabaseManager.GetByIdAndTable<AllyProps> (allyModel[i].ID, "AllyProps");
			allyProps [i].HP = allyModel [i].CurrentParam (AllyModel.Attributes.HP);
			allyProps [i].Damage = allyModel [i].CurrentParam (AllyModel.Attributes.Damage);
		}
		allySkills = DatabaseManager.GetAllByTable<AllySkills> ("AllySkills");
		// If either the FruitTime or the FruitHP flag is set, no allies are created.
		if ((GameManager.CurrentPlayingGameMap.LevelMode & (LevelMode.FruitTime | LevelMode.FruitHP)) == 0) {
			CreateAllies ();
		}
	}

	/// <summary>
	/// Creates the equipped allies from their prefabs.
	/// </summary>
	protected virtual void CreateAllies(){

		AllyModel[] allies = ItemsDataBase.Instance.GetEquipedAllies();
		int len = allies.Length;
		List<AllyInfo> creates = new List<AllyInfo>();
		for (int i = 0; i < len; i++) {
			if (allies[i] != null) {
				// The prefab path pads the ID to two digits, so ID 3 loads Prefabs/ally03.
				int allyID = int.Parse(allies [i].ID);
				GameObject allyObj = GameObjectUtils.Instantiate (Resources.Load<GameObject> (string.Format ("Prefabs/ally{0:D2}", allyID)));
				// Allies outlive scene loads. OnDestroy of this controller destroys them.
				DontDestroyOnLoad (allyObj);

				AllyInfo allyInfo = allyObj.GetComponent<AllyInfo> ();
				// No is 1-based from the equipped index, so it can skip numbers past empty slots.
				// allAllies stays packed without gaps.
				allyInfo.No = i + 1;
				allyInfo.AllyProps = Array.Find<AllyProps> (
					allyProps, x => x.ID == allyID
				);
				allyInfo.AllySkills = Array.Find<AllySkills> (
					allySkills, x => x.ID == allyInfo.AllyProps.SkillID
				);
				creates.Add (allyInfo);
			}
		}
		for(int i=creates.Count-1; i>=0; --i)
			allAllies[i] = creates[i];
	}

	public void SetAlliesPositions(Transform[] transforms){
		for (int i = transforms.Length-1; i >=0; --i) {
			// Slot i takes transforms[i]. Empty slots are left where they are.
			if(AllAllies[i] == null) continue;
			Transform allyTransform = AllAllies[i].Transform;
			allyTransform.position = transforms[i].position;
		}
	}

	/// <summary>
	/// Starts the attack.
	/// </summary>
	public void StartAttack(){
		for (int i = 0; i < allAllies.Length; i++) {
			// Dead allies and allies without a main FSM are not told to attack.
			if(allAllies [i] != null && allAllies [i].FSMMainCompo != null && !allAllies[i].IsDead)
				allAllies [i].FSMMainCompo.SendEvent ("StartAttack");
		}
	}

	/// <summary>
	/// Stops the attack.
	/// </summary>
	public void StopAttack(){
		for (int i = 0; i < allAllies.Length; i++) {
			if(allAllies [i] != null && allAllies [i].FSMAttackCompo != null){
				// Only the attack FSM is disabled. The main FSM keeps running.
				allAllies [i].FSMAttackCompo.enabled = false;
			}
		}
	}

	public void OnDestroy ()
	{
		// The pre-decrement visits slots from last to first.
		for (int i = AllAllies.Length; i > 0;) {
			if(AllAllies [--i] != null){
				Destroy (AllAllies [i].GameObject);
			}
		}
	}

	/// <summary>
	/// Increases the ally skill benifits.
	/// </summary>
	/// <param name="skill">Ally skill.</param>
	public void IncreaseAllySkillBenifits(AllySkills skill){
		// Only positive fields apply. Buffs add up across skills, but restore frequency and
		// restore HP replace the previous value.
		if (skill.AttackBuff > 0) {
			this.attackBuff += skill.AttackBuff;
		} 
		if (skill.CriticalBuff > 0) {
			this.criticalBuff += skill.CriticalBuff;
		} 
		if (skill.AmmoBuff > 0) {
			this.ammoBuff += skill.AmmoBuff;
		}
		if (skill.RestoreFrequency > 0) {
			restoreHPFrequency = skill.RestoreFrequency;
		}
		if (skill.RestoreHP > 0) {
			restoreHPBuff = skill.RestoreHP;
		}
		if (OnAlliesEffectChange != null)
			OnAlliesEffectChange ();
	}

	/// <summary>
	/// Decreases the ally skill benifits.
	/// </summary>
	/// <param name="skill">Ally skill.</param>
	public void DecreaseAllySkillBenifits(AllySkills skill){
		if (skill.AttackBuff > 0) {
			this.attackBuff -= skill.AttackBuff;
		} 
		if (skill.CriticalBuff > 0) {
			this.criticalBuff -= skill.CriticalBuff;
		} 
		if (skill.AmmoBuff > 0) {
			this.ammoBuff -= skill.AmmoBuff;
		}
		if (skill.RestoreFrequency > 0) {
			// Restore values are zeroed, not subtracted, so removing one skill also clears restore
			// granted by any other active skill.
			restoreHPFrequency = 0;
		}

		if (skill.RestoreHP > 0) {
			restoreHPBuff = 0;
		}

		if (OnAlliesEffectChange != null)
			OnAlliesEffectChange ();
	}

	/// <summary>
	/// 除以100得最终攻击增幅比例.
	/// </summary>
	/// <value>The attack buff.</value>
	public float AttackBuff{
		// Stored as a percentage starting at 100, so 100 plus a 25 AttackBuff gives 1.25.
		get { return attackBuff / 100f; }
	}

	/// <summary>
	/// 除以100得最终暴击率增幅比例.
	/// </summary>
	/// <value>The critical buff.</value>
	public float CriticalBuff{
		get { return criticalBuff / 100f; }
	}

	/// <summary>
	/// 除以100得最终弹药掉落概率增幅比例.
	/// </summary>
	/// <value>The ammo buff.</value>
	public float AmmoBuff{
		get { return ammoBuff / 100f;}
	}

	/// <summary>
	/// 战友CDR修复血量的频率.
	/// </summary>
	/// <value>The restore HP frequency.</value>
	public float RestoreHPFrequency{
		get { return restoreHPFrequency; }
	}

	/// <summary>
	/// 战友CDR在规定时间内修复血量增幅.
	/// </summary>
	/// <value>The restore HP buff.</value>
	public float RestoreHPBuff{
		get { return restoreHPBuff;}
	}
}

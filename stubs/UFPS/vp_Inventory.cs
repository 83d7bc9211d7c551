// Stand-in for UFPS's inventory: item types (vp_ItemType, vp_UnitType = ammo kinds,
// vp_UnitBankType = a clip holding units), their instances, vp_ItemIdentifier (which item a
// weapon is) and vp_FPInventory (items, clips, loose units; reloading moves units from the loose
// stock into a clip; answers the player's ammo events for the current weapon).
using System;
using System.Collections.Generic;
using UnityEngine;

public class vp_ItemType : ScriptableObject
{
}

public class vp_UnitType : vp_ItemType
{
}

public class vp_UnitBankType : vp_ItemType
{
	public vp_UnitType Unit;
	public int Capacity = 10;
	public bool RemoveWhenDepleted;
}

[Serializable]
public class vp_ItemInstance
{
	public vp_ItemType Type;
	public int ID;

	public vp_ItemInstance(vp_ItemType type, int id) { Type = type; ID = id; }
}

[Serializable]
public class vp_UnitBankInstance : vp_ItemInstance
{
	public int Count;
	public bool IsInternal;	// the inventory's loose stock of one unit type (no capacity)
	vp_UnitType m_UnitType;

	public vp_UnitBankInstance(vp_UnitBankType type, int id) : base(type, id) { }

	internal vp_UnitBankInstance(vp_UnitType unitType) : base(null, -1)
	{
		m_UnitType = unitType;
		IsInternal = true;
	}

	public vp_UnitType UnitType { get { return IsInternal ? m_UnitType : (Type as vp_UnitBankType) != null ? ((vp_UnitBankType)Type).Unit : null; } }

	// -1: unlimited
	public int Capacity { get { return IsInternal || !(Type is vp_UnitBankType) ? -1 : ((vp_UnitBankType)Type).Capacity; } }

	internal vp_UnitBankInstance Copy()
	{
		var c = (vp_UnitBankInstance)MemberwiseClone();
		return c;
	}
}

public class vp_ItemIdentifier : MonoBehaviour
{
	public vp_ItemType Type;
	public int ID;

	public virtual vp_ItemType GetItemType() { return Type; }
}

public class vp_FPInventory : MonoBehaviour
{
	[Serializable]
	public class StartItemRecord
	{
		public vp_ItemType Type;
		public int ID;
		public int Amount = 1;
	}

	[Serializable]
	public class MiscRecord
	{
		public bool ResetOnRespawn = true;
	}

	// public here (serialized fields in Unity) so a host or test can fill them
	public List<StartItemRecord> m_StartItems = new List<StartItemRecord>();
	public MiscRecord m_Misc = new MiscRecord();

	protected List<vp_ItemInstance> m_ItemInstances = new List<vp_ItemInstance>();
	protected List<vp_UnitBankInstance> m_UnitBankInstances = new List<vp_UnitBankInstance>();
	protected List<vp_UnitBankInstance> m_InternalUnitBanks = new List<vp_UnitBankInstance>();
	protected vp_FPPlayerEventHandler m_Player;
	List<vp_ItemIdentifier> m_Weapons;
	List<vp_ItemInstance> m_InitialItems;
	List<vp_UnitBankInstance> m_InitialBanks, m_InitialUnits;

	// the weapons' identifiers, in weapon order (index 0 = weapon 1); null for a weapon without one
	public List<vp_ItemIdentifier> Weapons
	{
		get { if (m_Weapons == null || m_Weapons.Count == 0) Refresh(); return m_Weapons; }
	}

	protected virtual void Awake()
	{
		m_Player = GetComponentInParent<vp_FPPlayerEventHandler>();
		m_ItemInstances = new List<vp_ItemInstance>();
		m_UnitBankInstances = new List<vp_UnitBankInstance>();
		m_InternalUnitBanks = new List<vp_UnitBankInstance>();
		GiveStartItems();
	}

	protected virtual void OnEnable()
	{
		if (m_Player != null) m_Player.Register(this);
	}

	protected virtual void OnDisable()
	{
		if (m_Player != null) m_Player.Unregister(this);
	}

	protected virtual void Start()
	{
		Refresh();
		SaveInitialState();
	}

	public virtual void Refresh()
	{
		m_Weapons = new List<vp_ItemIdentifier>();
		foreach (var w in vp_FPWeaponHandler.FindWeapons(this))
			m_Weapons.Add(w.GetComponent<vp_ItemIdentifier>());
	}

	void GiveStartItems()
	{
		Clear();
		foreach (var s in m_StartItems)
		{
			if (s == null || s.Type == null) continue;
			if (s.Type is vp_UnitBankType) TryGiveUnitBank((vp_UnitBankType)s.Type, s.Amount, s.ID);
			else if (s.Type is vp_UnitType) TryGiveUnits((vp_UnitType)s.Type, s.Amount);
			else TryGiveItem(s.Type, s.ID);
		}
	}

	public virtual void SaveInitialState()
	{
		m_InitialItems = new List<vp_ItemInstance>(m_ItemInstances);
		m_InitialBanks = m_UnitBankInstances.ConvertAll(b => b.Copy());
		m_InitialUnits = m_InternalUnitBanks.ConvertAll(b => b.Copy());
	}

	// back to the saved state (respawn)
	public virtual void Reset()
	{
		if (!m_Misc.ResetOnRespawn) return;
		if (m_InitialItems == null) { GiveStartItems(); return; }
		m_ItemInstances = new List<vp_ItemInstance>(m_InitialItems);
		m_UnitBankInstances = m_InitialBanks.ConvertAll(b => b.Copy());
		m_InternalUnitBanks = m_InitialUnits.ConvertAll(b => b.Copy());
	}

	public virtual void Clear()
	{
		m_ItemInstances.Clear();
		m_UnitBankInstances.Clear();
		m_InternalUnitBanks.Clear();
	}

	// --- items ---

	public virtual bool TryGiveItem(vp_ItemType itemType, int id)
	{
		if (itemType == null) return false;
		if (itemType is vp_UnitBankType) return TryGiveUnitBank((vp_UnitBankType)itemType, ((vp_UnitBankType)itemType).Capacity, id);
		if (itemType is vp_UnitType) return TryGiveUnits((vp_UnitType)itemType, 1);
		m_ItemInstances.Add(new vp_ItemInstance(itemType, id));
		return true;
	}

	public virtual bool TryGiveUnitBank(vp_UnitBankType unitBankType, int unitsLoaded, int id)
	{
		if (unitBankType == null) return false;
		var bank = new vp_UnitBankInstance(unitBankType, id);
		bank.Count = Mathf.Clamp(unitsLoaded, 0, bank.Capacity < 0 ? int.MaxValue : bank.Capacity);
		m_UnitBankInstances.Add(bank);
		return true;
	}

	// an ID below 1 means any instance of the type
	public virtual vp_ItemInstance GetItem(vp_ItemType itemType, int id = -1)
	{
		if (itemType == null) return null;
		foreach (var b in m_UnitBankInstances)
			if (b.Type == itemType && (id < 1 || b.ID == id)) return b;
		foreach (var i in m_ItemInstances)
			if (i.Type == itemType && (id < 1 || i.ID == id)) return i;
		return null;
	}

	// instances of the type; for a unit type, the loose units
	public virtual int GetItemCount(vp_ItemType type)
	{
		if (type is vp_UnitType) return GetUnitCount((vp_UnitType)type);
		int n = 0;
		foreach (var b in m_UnitBankInstances) if (b.Type == type) n++;
		foreach (var i in m_ItemInstances) if (i.Type == type) n++;
		return n;
	}

	// --- units ---

	vp_UnitBankInstance GetInternalUnitBank(vp_UnitType unitType, bool create)
	{
		foreach (var b in m_InternalUnitBanks)
			if (b.UnitType == unitType) return b;
		if (!create || unitType == null) return null;
		var bank = new vp_UnitBankInstance(unitType);
		m_InternalUnitBanks.Add(bank);
		return bank;
	}

	public virtual int GetUnitCount(vp_UnitType unitType)
	{
		var b = GetInternalUnitBank(unitType, false);
		return b == null ? 0 : b.Count;
	}

	public virtual bool TryGiveUnits(vp_UnitType unitType, int amount)
	{
		if (unitType == null || amount < 0) return false;
		return DoAddUnits(GetInternalUnitBank(unitType, true), amount);
	}

	// takes up to 'amount' loose units (fewer if the stock is smaller)
	public virtual bool TryRemoveUnits(vp_UnitType unitType, int amount)
	{
		return DoRemoveUnits(GetInternalUnitBank(unitType, false), amount);
	}

	// adds what fits in the bank
	protected virtual bool DoAddUnits(vp_UnitBankInstance bank, int amount)
	{
		if (bank == null || amount < 0) return false;
		bank.Count = bank.Capacity < 0 ? bank.Count + amount : Mathf.Min(bank.Capacity, bank.Count + amount);
		return true;
	}

	// fails on an empty bank; otherwise removes up to 'amount'
	protected virtual bool DoRemoveUnits(vp_UnitBankInstance bank, int amount)
	{
		if (bank == null || amount < 0 || bank.Count <= 0) return false;
		bank.Count = Mathf.Max(0, bank.Count - amount);
		return true;
	}

	protected virtual void DoRemoveUnitBank(vp_UnitBankInstance bank)
	{
		m_UnitBankInstances.Remove(bank);
	}

	// fills a clip from the loose units of its unit type (-1: as much as fits)
	public virtual bool TryReload(vp_UnitBankInstance bank, int amount = -1)
	{
		if (bank == null || bank.IsInternal) return false;
		int free = bank.Capacity - bank.Count;
		if (free <= 0) return false;
		int take = Mathf.Min(amount < 0 ? free : Mathf.Min(amount, free), GetUnitCount(bank.UnitType));
		if (take < 1) return false;
		TryRemoveUnits(bank.UnitType, take);
		return DoAddUnits(bank, take);
	}

	public virtual bool TryReload(vp_UnitBankType unitBankType, int unitBankId)
	{
		return TryReload(GetItem(unitBankType, unitBankId) as vp_UnitBankInstance, -1);
	}

	// takes 'amount' units out of a clip (an ID below 1 means any clip of the type)
	public virtual bool TryDeduct(vp_UnitBankType unitBankType, int unitBankId, int amount)
	{
		var bank = GetItem(unitBankType, unitBankId) as vp_UnitBankInstance;
		if (!DoRemoveUnits(bank, amount)) return false;
		if (bank.Count <= 0 && unitBankType.RemoveWhenDepleted) DoRemoveUnitBank(bank);
		return true;
	}

	// --- weapons (index 1..n as the weapon handler counts them) ---

	protected vp_ItemIdentifier GetWeaponIdentifier(int weaponIndex)
	{
		var weapons = Weapons;
		return weaponIndex < 1 || weaponIndex > weapons.Count ? null : weapons[weaponIndex - 1];
	}

	protected bool MissingIdentifierError()
	{
		Debug.LogWarning("Warning (" + this + ") the weapon has no vp_ItemIdentifier.");
		return false;
	}

	vp_UnitBankInstance CurrentBank
	{
		get
		{
			if (m_Player == null) return null;
			var id = GetWeaponIdentifier(m_Player.CurrentWeaponIndex.Get());
			return id == null ? null : GetItem(id.GetItemType(), id.ID) as vp_UnitBankInstance;
		}
	}

	protected virtual int OnValue_CurrentWeaponAmmoCount { get { var b = CurrentBank; return b == null ? 0 : b.Count; } }

	protected virtual int OnValue_CurrentWeaponMaxAmmoCount { get { var b = CurrentBank; return b == null ? 0 : b.Capacity; } }

	protected virtual int OnValue_CurrentWeaponClipCount { get { var b = CurrentBank; return b == null ? 0 : GetUnitCount(b.UnitType); } }

	// a shot costs one unit from the current weapon's clip (a weapon without a clip shoots free)
	protected virtual bool OnAttempt_DepleteAmmo()
	{
		var id = GetWeaponIdentifier(m_Player.CurrentWeaponIndex.Get());
		if (id == null || !(id.GetItemType() is vp_UnitBankType)) return true;
		return TryDeduct((vp_UnitBankType)id.GetItemType(), id.ID, 1);
	}

	protected virtual bool OnAttempt_RefillCurrentWeapon()
	{
		var id = GetWeaponIdentifier(m_Player.CurrentWeaponIndex.Get());
		if (id == null) return MissingIdentifierError();
		return TryReload(id.GetItemType() as vp_UnitBankType, id.ID);
	}

	// a weapon can be taken out only if its item is in the inventory
	protected virtual bool CanStart_SetWeapon()
	{
		if (!(m_Player.SetWeapon.Argument is int)) return false;
		var id = GetWeaponIdentifier((int)m_Player.SetWeapon.Argument);
		return id == null || id.GetItemType() == null || GetItem(id.GetItemType(), id.ID) != null;
	}
}

using FullSerializer;
using UnityEngine;

public class Inventory : vp_FPInventory
{
    public override bool TryReload (vp_UnitBankInstance bank, int amount)
    {
        // Reject null banks, internal banks and banks without an ID, since only an identified item
        // bank can be refilled.
        if (bank == null || bank.IsInternal || bank.ID == -1)
        {
            DEBUG.LogWarning("Warning (" + vp_Utility.GetErrorLocation(1, false) + ") 'TryReloadUnitBank' could not identify a target item. If you are trying to add units to the main inventory please instead use 'TryGiveUnits'.");
            return false;
        }

        int prevAmount = bank.Count;
        // A full bank needs nothing, so it fails without touching the inventory.
        if (prevAmount >= bank.Capacity)
        {
            return false;
        }

        int inventoryAmount = GetUnitCount(bank.UnitType);
        if (inventoryAmount < 1)
        {
            return false; // not enough units in inventory.
        }
        // -1 asks for a full clip, e.g. 10 for a bank of capacity 10. Less may fit; DoAddUnits
        // limits it to the free space.
        if (amount == -1)
        {
            amount = bank.Capacity;
        }

        // Infinite ammo leaves the inventory untouched and raises the expected total by what fits
        // instead, so unitsToAdd below is what the bank takes and nothing is given back. With 30
        // in stock and 10 free in the bank: 40 - 30 = 10.
        if (bank.UnitType is UnitTypeInfinity && (bank.UnitType as UnitTypeInfinity).InfinityUnits)
        {
            inventoryAmount += Mathf.Min(amount, bank.Capacity - prevAmount); //no remove
        }
        else
        {
            // Normal ammo is taken out first. With 30 in stock and amount 10, 20 remain, so 30 -
            // 20 = 10 units go into the bank.
            TryRemoveUnits(bank.UnitType, amount);
        }

        // The difference counts only units that actually left the inventory, and it is clamped so
        // it never goes below 0.
        int unitsToAdd = Mathf.Max (0, inventoryAmount - GetUnitCount (bank.UnitType));

        // add the units. 'DoAddUnits' automatically checks for available capacity.
        if (!DoAddUnits(bank, unitsToAdd))
        {
            return false; // failed to add the units.
        }

        // this method monitors how many units were actually added.
        int unitsAdded = Mathf.Max(0, bank.Count - prevAmount);

        // new amount must not be 0 (failsafe)
        if (unitsAdded < 1)
        {
            return false; // failed to add any units.
        }

        // if more units were subtracted than actually added, we need to restore the balance
        if (unitsAdded > 0 && unitsAdded < unitsToAdd)
        {
            TryGiveUnits(bank.UnitType, unitsToAdd - unitsAdded);
        }
        
        return true;
    }


    public override bool TryDeduct (vp_UnitBankType unitBankType, int unitBankId, int amount)
    {
        // Deduction always succeeds for an infinite bank type, and its count is left as it is.
        bool success = true;

        if (unitBankType is UnitBankTypeInfinity && (unitBankType as UnitBankTypeInfinity).Infinity)
        {           
            success = true;
        }
        else
        {
            // An ID below 1 means "any bank of this type", so the lookup is done by type alone.
            vp_UnitBankInstance unitBank = (unitBankId < 1 ? GetItem(unitBankType) : GetItem(unitBankType, unitBankId)) as vp_UnitBankInstance;
            if (unitBank == null)
            {
                success = false;
            }
            else
            {
                success = DoRemoveUnits(unitBank, amount);

                // --- remove depleted unit bank ---
                if (success && unitBank.Count <= 0 && (unitBank.Type as vp_UnitBankType).RemoveWhenDepleted)
                {
                    DoRemoveUnitBank(unitBank);
                }
            }
        }

        

        return success;
    }

    protected override void Start()
    {
        // --- initialization ---
        Refresh();

        // NOTE: this little snippet needs to be here since it could prove messy to do 'TryGiveUnitBank' here instead
        // of directly filling the unit banks. the reason is that weapons do 'TryGrantItem' in their 'Start()'
        // method, and since inventory 'Start()' is not guaranteed to have happened yet, that would cause a missing
        // reference to the inventory in the items. so we do it this way instead. as a 'TryGiveUnitBank' would set
        // the unit bank to have the initial number of units specified by the user, we mimic it.
        int unitBankCount = m_UnitBankInstances.Count;
        // Each bank is filled straight to capacity, not with an inventory call. This must happen
        // before SaveInitialState so the saved state, and every reset from it, starts with full
        // clips.
        while (--unitBankCount > -1)
        {
            m_UnitBankInstances[unitBankCount].Count = m_UnitBankInstances[unitBankCount].Capacity;
        }


        // we must save the initial state in order to be able to fully reset the player
        SaveInitialState();
    }

    /// <summary>
    /// resets the inventory to a previously saved state. this method is executed
    /// automatically upon respawn or the first time the game runs
    /// </summary>
    public override void Reset()
    {
        if (!m_Misc.ResetOnRespawn)
            return;

        // wipe clean anything in the inventory
        Clear();

        // The types are compared exactly, not with 'is', so each start item matches one branch
        // only. A start item whose type is none of these five is skipped.
        for (int i = 0; i < m_StartItems.Count; i++)
        {
            if (m_StartItems[i].Type.GetType() == typeof(vp_ItemType))
            {
                TryGiveItem(m_StartItems[i].Type, m_StartItems[i].ID);
            }
            else if (m_StartItems[i].Type.GetType() == typeof(UnitBankTypeInfinity))
            {
                TryGiveUnitBank(m_StartItems[i].Type as UnitBankTypeInfinity, m_StartItems[i].Amount, m_StartItems[i].ID);
            }
            else if (m_StartItems[i].Type.GetType() == typeof(UnitTypeInfinity))
            {
                TryGiveUnits(m_StartItems[i].Type as UnitTypeInfinity, m_StartItems[i].Amount);
            }
            else if (m_StartItems[i].Type.GetType() == typeof(vp_UnitBankType))
            {
                TryGiveUnitBank(m_StartItems[i].Type as vp_UnitBankType, m_StartItems[i].Amount, m_StartItems[i].ID);
            }
            else if(m_StartItems[i].Type.GetType() == typeof(vp_UnitType))
            {
                TryGiveUnits(m_StartItems[i].Type as vp_UnitType, m_StartItems[i].Amount);
            }
            
        }
    }

    
       
        
  
    
    
    /// <summary>
    /// this is a collection of helper methods for 'nearly all weapons in one'
    /// </summary>
    vp_ItemIdentifier GetSpecifiedWeaponIdentifier(int weaponIndex)
    {
        // Outside play mode there is no inventory data to look up, so the result is null.
        if (!Application.isPlaying)
            return null;
              
        return GetWeaponIdentifier(weaponIndex);
    }

     
    /// <summary>
    /// this is the attempt function for 'Reload Specified Weapon'. if it returns true,
    /// 'OnMessage_Reload' will be sent to the weapon handler of the specified weapon
    /// </summary>
    protected bool OnAttempt_RefillSpecifiedWeapon(int weaponIndex)
    {
        vp_ItemIdentifier id = GetSpecifiedWeaponIdentifier(weaponIndex);
        if (id == null)
            return MissingIdentifierError();

        return TryReload(id.Type as vp_UnitBankType, id.ID);
    }
    vp_ItemInstance GetSpecifiedWeaponInstance(int weaponIndex)
    {
        // In play mode, index 0 gives no instance, so the ammo queries below return 0 for it.
        if (Application.isPlaying && weaponIndex == 0)
            return null;

        vp_ItemIdentifier id = GetSpecifiedWeaponIdentifier(weaponIndex);
        if (id == null)
        {
            MissingIdentifierError();
            return null;
        }

        return GetItem(id.Type, id.ID);
    }


    /// <summary>
    /// this is called by weapon handlers so they can see how much
    /// ammo they have left in their reload statistics
    /// </summary>
    public int OnMessage_SpecifiedWeaponAmmoCount(int weaponIndex)
    {
        vp_UnitBankInstance ammoBank = GetSpecifiedWeaponInstance(weaponIndex) as vp_UnitBankInstance;
        if (ammoBank == null)
            return 0;
   
        return ammoBank.Count;
    }

    /// <summary>
    /// this is called by weapon handlers so they can see how much
    /// ammo they can have in their reload statistics
    /// </summary>
    public int OnMessage_SpecifiedWeaponMaxAmmoCount(int weaponIndex)
    {
        vp_UnitBankInstance ammoBank = GetSpecifiedWeaponInstance(weaponIndex) as vp_UnitBankInstance;
        if (ammoBank == null)
            return 0;

        return ammoBank.Capacity;
    }

    /// <summary>
    /// this is called by weapon handlers so they can see how much
    /// ammo that is left in their clip reload statistics
    /// </summary>
    public int OnMessage_SpecifiedWeaponClipCount(int weaponIndex)
    {
        vp_UnitBankInstance ammoBank = GetSpecifiedWeaponInstance(weaponIndex) as vp_UnitBankInstance;
        if (ammoBank == null)
            return 0;

        // NOTE: we need to return the unit count rather than instance count, so reflect the amount of units
        // presently in the inventory (not only those contained in the loaded unit bank).
        return GetUnitCount(ammoBank.UnitType);
    }
}

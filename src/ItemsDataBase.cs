using System;
using System.Collections.Generic;

/// <summary>
/// The store's guns, allies and consumables, read once from FPS03.db. What the player owns, has
/// equipped and has upgraded stays in the models themselves (the "Items" save group, read by
/// Init); the table rows give the first-launch defaults.
/// </summary>
public class ItemsDataBase
{
    private static ItemsDataBase instance = null;

    public static ItemsDataBase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ItemsDataBase();
            }

            return instance;
        }
    }

    /// <summary>
    /// Every model by type, in table order: GunModel[] for the three gun types, AllyModel[] for
    /// Ally and ItemModel[] for Item.
    /// </summary>
    public Dictionary<ItemTypes, BaseItemModel[]> items = new Dictionary<ItemTypes, BaseItemModel[]>();

    private static readonly ItemTypes[] gunTypes = { ItemTypes.PrimaryWeapon, ItemTypes.SecondaryWeapon, ItemTypes.RPG };

    /// <summary>
    /// Two ally slots; the second one opens with GameManager.AllySolt2.
    /// </summary>
    private const int ALLY_SLOTS = 2;

    public ItemsDataBase()
    {
        // Rows are read in the order they were written, which is the store's order.
        GunModel[] guns = DatabaseManager.QuerySelectMany<GunModel>("select * from Guns order by rowid") ?? new GunModel[0];
        foreach (GunModel gun in guns)
        {
            gun.Init();
        }
        foreach (ItemTypes type in gunTypes)
        {
            items.Add(type, Array.FindAll(guns, gun => gun.Type == type));
        }

        items.Add(ItemTypes.Ally, LoadAllies());

        ItemModel[] consumables = DatabaseManager.QuerySelectMany<ItemModel>("select * from Items order by rowid") ?? new ItemModel[0];
        foreach (ItemModel item in consumables)
        {
            item.Init();
        }
        items.Add(ItemTypes.Item, consumables);
    }

    /// <summary>
    /// An ally is its AllyProps row (name, price, size) with the upgrade steps of its AllyLevels
    /// row and the buffs of its skill.
    /// </summary>
    private static AllyModel[] LoadAllies()
    {
        AllyProps[] props = DatabaseManager.QuerySelectMany<AllyProps>("select * from AllyProps order by rowid") ?? new AllyProps[0];
        AllyLevels[] levels = DatabaseManager.GetAllByTable<AllyLevels>("AllyLevels") ?? new AllyLevels[0];
        AllySkills[] skills = DatabaseManager.GetAllByTable<AllySkills>("AllySkills") ?? new AllySkills[0];

        AllyModel[] allies = new AllyModel[props.Length];
        for (int i = 0; i < props.Length; i++)
        {
            AllyProps prop = props[i];
            AllyLevels level = Array.Find(levels, x => x.ID == prop.ID);
            AllySkills skill = Array.Find(skills, x => x.ID == prop.SkillID);

            AllyModel ally = new AllyModel();
            ally.ID = prop.ID.ToString();
            ally.Name = prop.Name;
            ally.CashPrice = prop.CashPrice;
            ally.Scale = prop.Scale;
            ally.AllyProp = prop;
            ally.Skills = skill;
            if (skill != null)
            {
                ally.AttackBuff = skill.AttackBuff;
                ally.CriticalBuff = skill.CriticalBuff;
                ally.AmmoBuff = skill.AmmoBuff;
            }
            // MaxLevel has to be known before Init reads the saved level, which it caps.
            if (level != null)
            {
                ally.MaxLevel = level.MaxLevel;
                ally.UpgradeHPCoefficient = level.HP;
                ally.UpgradeDamageCoefficient = level.Damage;
            }
            ally.Init();
            allies[i] = ally;
        }

        return allies;
    }

    #region Guns

    public GunModel[] GetAllGunsByType(ItemTypes type)
    {
        return (GunModel[])items[type];
    }

    /// <summary>
    /// null when no gun has this ID.
    /// </summary>
    public GunModel GetGunByID(string id)
    {
        foreach (ItemTypes type in gunTypes)
        {
            GunModel gun = Array.Find(GetAllGunsByType(type), x => x.ID == id);
            if (gun != null)
            {
                return gun;
            }
        }

        return null;
    }

    /// <summary>
    /// Indexed by ItemTypes: [PrimaryWeapon], [SecondaryWeapon], [RPG]; null for an empty slot.
    /// </summary>
    public GunModel[] GetEquipedGuns()
    {
        GunModel[] equiped = new GunModel[gunTypes.Length];
        foreach (ItemTypes type in gunTypes)
        {
            equiped[(int)type] = Array.Find(GetAllGunsByType(type), x => x.IsEquiped);
        }

        return equiped;
    }

    /// <summary>
    /// One gun a slot: equipping a gun takes the others of its type off.
    /// </summary>
    public void Equip(AbstractGunModel gun)
    {
        foreach (GunModel other in GetAllGunsByType(gun.Type))
        {
            if (other != gun)
            {
                other.IsEquiped = false;
            }
        }
        gun.IsEquiped = true;
    }

    public void Disequip(ItemTypes type)
    {
        foreach (GunModel gun in GetAllGunsByType(type))
        {
            gun.IsEquiped = false;
        }
    }

    public GunModel[] GetAllSaleAbleGuns()
    {
        List<GunModel> guns = new List<GunModel>();
        foreach (ItemTypes type in gunTypes)
        {
            guns.AddRange(Array.FindAll(GetAllGunsByType(type), x => x.SaleAble));
        }

        return guns.ToArray();
    }

    /// <summary>
    /// The gun that unlocks at the player's current level, or null.
    /// </summary>
    public GunModel GetUnlockedGunOfPlayerLevel()
    {
        int level = (int)GameManager.PlayerLevel;
        foreach (ItemTypes type in gunTypes)
        {
            GunModel gun = Array.Find(GetAllGunsByType(type), x => x.UnlockLevel == level);
            if (gun != null)
            {
                return gun;
            }
        }

        return null;
    }

    /// <summary>
    /// The models the store's slider shows: a gold gun appears only once it is bought, as the gun
    /// states count it (AbstractGunModelState.Amount).
    /// </summary>
    public BaseItemModel[] GetAllItemsByTypeWithoutGoldGuns(ItemTypes type)
    {
        return Array.FindAll(items[type], x =>
        {
            GunModel gun = x as GunModel;
            bool isGold = gun != null && (gun.ID == GameManager.GoldGatling || gun.ID == GameManager.GoldAK47 || gun.ID == GameManager.GoldM82A1);
            return !isGold || gun.IsPurchased;
        });
    }

    #endregion

    #region Allies

    public AllyModel[] GetAllAllies()
    {
        return (AllyModel[])items[ItemTypes.Ally];
    }

    /// <summary>
    /// null when no ally has this ID.
    /// </summary>
    public AllyModel GetAlly(string id)
    {
        return Array.Find(GetAllAllies(), x => x.ID == id);
    }

    /// <summary>
    /// Slot i holds the ally whose IdxEquiped is i + 1; null for an empty slot.
    /// </summary>
    public AllyModel[] GetEquipedAllies()
    {
        AllyModel[] equiped = new AllyModel[ALLY_SLOTS];
        foreach (AllyModel ally in GetAllAllies())
        {
            if (ally.IdxEquiped > 0 && ally.IdxEquiped <= ALLY_SLOTS)
            {
                equiped[ally.IdxEquiped - 1] = ally;
            }
        }

        return equiped;
    }

    /// <summary>
    /// Puts the ally into the first free open slot, or in place of the ally in the last open slot
    /// when all are taken, and returns that 1-based slot. Taking it off returns 0.
    /// </summary>
    public int Equip(AllyModel ally, bool isEquiped)
    {
        if (!isEquiped)
        {
            ally.IdxEquiped = 0;
            return 0;
        }
        if (ally.IdxEquiped != 0)
        {
            return ally.IdxEquiped;
        }

        AllyModel[] equiped = GetEquipedAllies();
        int open = GameManager.AllySolt2 ? ALLY_SLOTS : 1;
        int slot = open;
        for (int i = 0; i < open; i++)
        {
            if (equiped[i] == null)
            {
                slot = i + 1;
                break;
            }
        }
        if (equiped[slot - 1] != null)
        {
            equiped[slot - 1].IdxEquiped = 0;
        }
        ally.IdxEquiped = slot;

        return slot;
    }

    #endregion

    #region Items

    public ItemModel[] GetAllItems()
    {
        return (ItemModel[])items[ItemTypes.Item];
    }

    /// <summary>
    /// null when no item has this ID (the ItemModel.ItemName names).
    /// </summary>
    public ItemModel GetItem(string id)
    {
        return Array.Find(GetAllItems(), x => x.ID == id);
    }

    #endregion
}

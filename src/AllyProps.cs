/// <summary>
/// Serializable bundle of an ally's combat and shop settings: identity and skill link, walk speed,
/// attack mode and timing, ammunition, range, hide time, pricing in diamonds and cash, and scale.
/// Each value sits in a private field behind a plain get/set property with no checks, so any range
/// or unit rule is left to the code that fills or reads it.
/// </summary>
[System.Serializable]
public class AllyProps {
    int id;
    string name;
    int skillID;
    float walkSpeed;
    int attackMode;
    float hp;
    float hitRate;
    float damage;
    float bulletInterval;
    int bullets;
    float attackPrepare;
    float attackInterval;
    float hideTime;
    float attackRange;
    float priceWeight;
    int diamonds;
    int cashPrice;
    int scale;

    /// <summary>
    /// When an object of this class is filled by DatabaseManager's reflective loader, each public
    /// property takes the column whose name matches it exactly, since GetProperty is
    /// case-sensitive. A cell is assigned as it is, so its stored type has to fit the property
    /// type.
    /// </summary>
    public int ID {
        get { return id; }
        set { id = value; }
    }

    public string Name {
        get { return name; }
        set { name = value; }
    }

    public int SkillID {
        get { return skillID; } 
        set { skillID = value; }
    }

    public float WalkSpeed {
        get { return walkSpeed; }
        set { walkSpeed = value;}
    }

    public int AttackMode {
        get { return attackMode; }
        set { attackMode = value; }
    }

    public float HP {
        get { return hp; } 
        set { hp = value; }
    }

    public float HitRate {
        get { return hitRate; } 
        set { hitRate = value; }
    }

    public float Damage {
        get { return damage; } 
        set { damage = value; }
    }

    public float BulletInterval { 
        get { return bulletInterval; }
        set { bulletInterval = value; }
    }

    public int Bullets { 
        get { return bullets; }
        set { bullets = value; }
    }

    public float AttackPrepare { 
        get { return attackPrepare; } 
        set { attackPrepare = value; }
    }

    public float AttackInterval { 
        get { return attackInterval; }
        set { attackInterval = value; }
    }

    public float HideTime { 
        get { return hideTime; }
        set { hideTime = value; }
    }

    public float AttackRange { 
        get { return attackRange; } 
        set { attackRange = value; }
    }

    public float PriceWeight { 
        get { return priceWeight; }
        set { priceWeight = value; }
    }

    public int Diamonds {
        get { return diamonds; }
        set { diamonds = value; }
    }

    public int CashPrice {
        get { return cashPrice; }
        set { cashPrice = value; }
    }

    public int Scale {
        get { return scale; }
        set { scale = value; }
    }
}

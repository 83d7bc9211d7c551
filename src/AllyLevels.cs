/// <summary>
/// Serializable record of an ally's per-level stats: an ID, a maximum level, hit points and damage,
/// each behind a plain get/set property.
/// </summary>
[System.Serializable]
public class AllyLevels{
    int id;
    int maxLevel;
    int hp;
    float damage;

    public int ID {
        get { return id; }
        set { id = value; }
    }

    public int MaxLevel {
        get { return maxLevel; }
        set { maxLevel = value; }
    }

    public int HP {
        get { return hp; }
        set { hp = value; }
    }

    public float Damage {
        get { return damage; }
        set { damage = value; }
    }
}

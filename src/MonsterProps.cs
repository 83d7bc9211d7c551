/*
 * Holds one monster's stats. Level 1 uses the stored base values, and HP, HitRate, Damage and
 * Coins grow with each level above 1.
 */
using System;

[System.Serializable]
public class MonsterProps
{
	private String hp;
	private String[] groupHP;

	// 存放HitRate
	private float hitRate;
	private float damage;
	private int coins;
	
	private int level = 1;
	private int itemCount = 1;
	
	public int ID
	{
		get;
		set;
	}
	
	public string Model
	{
		get;
		set;
	}

	public int Level
	{
		get
		{
			return this.level;
		}
		set
		{
			this.level = value;
		}
	}

	public int AttackMode
	{
		get;
		set;
	}

	public String HP
	{
		get
		{
			return hp;
		}
		set
		{
			hp = value;
			// HP is a comma-separated string, split here for GroupHP.
			groupHP = hp.Split(',');
		}
	}

	public float[] GroupHP
	{
		get
		{
			float[] hps = new float[2];
			// Each level adds 20% plus 50 to the base. For example, base 100 at level 3 gives 100
			// × 1.4 + 100 = 240.
			hps[0] = float.Parse(groupHP[0]) * (1 + (level - 1) * 0.2F) + (level - 1) * 50;
			// The second value is optional, and a missing or empty one yields 0.
			if (groupHP.Length > 1 && !String.IsNullOrEmpty(groupHP[1]))
			{
				hps[1] = float.Parse(groupHP[1]) * (1 + (level - 1) * 0.2F) + (level - 1) * 50;
			}
			else 
			{
				hps[1] = 0;
			}

			return hps;
		}
	}

	public float PatrolSpeed
	{
		get;
		set;
	}

	public float WalkSpeed
	{
		get;
		set;
	}

	public float RunSpeed
	{
		get;
		set;
	}

	public float HitRate
	{
		get
		{
			// Adds 2 per level above 1.
			return hitRate + (level - 1) * 2;
		}
		set
		{
			hitRate = value;
		}
	}

	public float Damage
	{
		get
		{
			// Adds 20% per level. For example, base 10 at level 3 gives 14.
			return damage * (1 + (level - 1) * 0.2f);
		}
		set
		{
			damage = value;
		}
	}

	public float BulletInterval
	{
		get;
		set;
	}

	public int Bullets
	{
		get;
		set;
	}

	public float AttackPrepare
	{
		get;
		set;
	}

	public float AttackInterval
	{
		get;
		set;
	}

	public float HideTime
	{
		get;
		set;
	}

	public int MoveAttack
	{
		get;
		set;
	}

	public int Coins
	{
		get
		{
			// Adds 2 coins per level above 1.
			return coins + (level - 1) * 2;
		}
		set
		{
			coins = value; 
		}
	}

	public int EXP
	{
		get;
		set;
	}

	public float DiamondDrop
	{
		get;
		set;
	}

	public float GatlingDrop
	{
		get;
		set;
	}

	public float ReviveDrop
	{
		get;
		set;
	}

	public float HealthDrop
	{
		get;
		set;
	}

	public float DecelerateDrop
	{
		get;
		set;
	}

	public float EpinephrineDrop
	{
		get;
		set;
	}
	public float C4Drop 
	{ 
		get; 
		set; 
	}
	public float InvincibleDrop
	{ 
		get; 
		set; 
	}
    /// <summary>
    /// There is no setter, so this stays 1.
    /// </summary>
    public int ItemCount
    {
        get
        {
            return itemCount;
        }
    }

    public E_MonsterWeaponType WeaponType
    {
        get;
        set;
    }

    public string WeaponId
    {
        get;
        set;
    }
}

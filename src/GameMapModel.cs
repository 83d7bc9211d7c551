/*
 * Holds one level's static data from table columns as plain properties, plus the mission and
 * level-mode enums. StartAttackColumn turns text into a flag. Unlock and ChapterIsUnlock combine
 * these values with the progress kept in GameManager. PlayerMap is built on demand from ID, and
 * TrialOnce is read from and written to xDataPrefs under a key built from ID. A small extension
 * class converts between chapter strings such as "Chapter3" and their numbers, which Unlock relies
 * on through ChapterValue.
 */
using System;
using UnityEngine;

public enum GameMissionType
{
    TargetDead,
    CommonDead,
    BossDead,
    CommonRoundCompleted,
    HeroRoundCompleted,
    BossRoundCompleted,
    BossRescued,
    MarginGuerillaRoundCompleted,
    PoliceRescued,
    HumanKeeperRescued,
    TimeCostLess,
    HeroInnerVigilant,
    HeroVitality,
    ConstructionProgress,
    GatherAnddotePosted,
    ATTACK_TOTAL,
    REQUIRE_STAMINA
}

/// <summary>
/// Easy, Normal and Hard take 0, 1 and 2. The later members are powers of two from 4 to 64, so no
/// two members share a value.
/// </summary>
public enum LevelMode
{
    Easy,
    Normal,
    Hard,
    FruitTime = 4,
    FruitHP = 8,
    Infinity = 16,
    Trial = 32,
    Zombie = 64,
}

/// <summary>
/// Static definition of one map level. Player progress comes through PlayerMap and the per-chapter
/// unlock index.
/// </summary>
public class GameMapModel
{
    MapMode infinity;
    LevelMode levelMode;
    string chapter;
    string iD;
    string scene;
    string icon;
    /// <summary>
    /// A level whose column never sets this keeps index 1, the first slot of its chapter.
    /// </summary>
    int unLockIndex = 1;
    int branch;
    string recommendGun;
    ItemTypes forcibleWeapon;
    int reward;
    GameMissionType mission1;
    int traget1;
    GameMissionType mission2;
    int traget2;

    string chatKeys; 

    bool startAttack;

    public bool StartAttack
    {
        get
        {
            return startAttack;
        }
    }

    /// <summary>
    /// Write-only; it accepts "true" or "false" in any case. Any other text, null included, makes
    /// TryParse set startAttack to false, so a bad cell clears the flag rather than keeping an
    /// earlier value.
    /// </summary>
    public string StartAttackColumn
    {
        set
        {
            bool.TryParse(value, out startAttack);
        }
    }

    public MapMode Infinity
    {
        get
        {
            return infinity;
        }
        set
        {
            infinity = value;
        }
    }

    public LevelMode LevelMode
    {
        get
        {
            return levelMode;
        }
        set
        {
            levelMode = value;
        }
    }

    public string Chapter
    {
        get
        {
            return chapter;
        }
        set
        {
            chapter = value;
        }
    }

    public string ID
    {
        get
        {
            return iD;
        }
        set
        {
            iD = value;
        }
    }

    public string Scene
    {
        get
        {
            return scene;
        }
        set
        {
            scene = value;
        }
    }

    public string Icon
    {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
        }
    }

    public int UnLockIndex
    {
        get
        {
            return unLockIndex;
        }
        set
        {
            unLockIndex = value;
        }
    }

    public int Branch
    {
        get
        {
            return branch;
        }
        set
        {
            branch = value;
        }
    }

    public string RecommendGun
    {
        get
        {
            return recommendGun;
        }
        set
        {
            // Throws if the column value is null.
            recommendGun = value.Trim();
        }
    }

    public ItemTypes ForcibleWeapon
    {
        get
        {
            return forcibleWeapon;
        }
        set
        {
            forcibleWeapon = value;
        }
    }

    public int Reward
    {
        get
        {
            return reward;
        }
        set
        {
            reward = value;
        }
    }

    public GameMissionType Mission1
    {
        get
        {
            return mission1;
        }
        set
        {
            mission1 = value;
        }
    }

    /// <summary>
    /// Backed by the field traget1; Target2 maps to traget2 in the same way.
    /// </summary>
    public int Target1
    {
        get
        {
            return traget1;
        }
        set
        {
            traget1 = value;
        }
    }

    public GameMissionType Mission2
    {
        get
        {
            return mission2;
        }
        set
        {
            mission2 = value;
        }
    }

    public int Target2
    {
        get
        {
            return traget2;
        }
        set
        {
            traget2 = value;
        }
    }

    public string ChatKeys
    {
        get
        {
            return chatKeys;
        }
        set
        {
            chatKeys = value;
        }
    }

    /// <summary>
    /// The model is created on the first read, using the ID at that moment. Changing ID afterwards
    /// does not rebuild it, so ID must be set before PlayerMap is first read.
    /// </summary>
    PlayerMapModel playerMap = null;
    public PlayerMapModel PlayerMap
    {
        get
        {
            if(playerMap == null)
            {
                playerMap = new PlayerMapModel(ID);
            }
            return playerMap;
        }
    }

    public string LocalizedMission1Description
    {
        get
        {
            // A target of 0 means the mission text has no count placeholder to fill in.
            return Target1 == 0 ? Localization.Get(Mission1.ToString()) : string.Format(Localization.Get(Mission1.ToString()), Target1);
        }
    }

    /// <summary>
    /// Works like Mission1's description. A target of 5 with the text "Kill {0}" gives "Kill 5".
    /// </summary>
    public string LocalizedMission2Description
    {
        get
        {
            return Target2 == 0 ? Localization.Get(Mission2.ToString()) : string.Format(Localization.Get(Mission2.ToString()), Target2);
        }
    }

    /// <summary>
    /// Throws if Chapter is null; "Chapter2" gives 2, and a name that does not parse gives 0.
    /// </summary>
    public int ChapterValue
    {
        get
        {
            return chapter.ToChapterValue();
        }
    }

    public bool Unlock
    {
        get
        {
            // A level unlocks once the previous index is reached: with CurrentUnlockIndex 2,
            // indices up to 3 are open. The chapter must have an entry in ChapterUnlockIndex, or
            // this throws.
            bool isUnlock = UnLockIndex <= GameManager.ChapterUnlockIndex[Chapter].CurrentUnlockIndex + 1;
            
            if (ChapterValue == 1)
            {
                return isUnlock;
            }
            else
            {
                // Levels after chapter 1 also need the previous chapter to be finished.
                return isUnlock && GameManager.IsChapterFinished(ChapterValue - 1);
            }
        }
    }

    /// <summary>
    /// Unlike Unlock, this checks the level's MapMode rather than its index. Chapter levels compare
    /// their number with GameManager.ChapterUnlocked, so with 3 unlocked, chapters 1 to 3 pass. Any
    /// mode not listed in the switch counts as unlocked.
    /// </summary>
    public bool ChapterIsUnlock
    {
        get
        {
            switch (Infinity)
            {
                case MapMode.Chapter:
                    return ChapterValue <= GameManager.ChapterUnlocked;
                case MapMode.Fruit:
                    return GameManager.FruitModeUnlocked;
                case MapMode.Infinity:
                    return GameManager.InfinityModeUnlocked;
                default:
                    return true;
            }
        }
    }

    /// <summary>
    /// Stored in the "UserDocument" section under "TrialOnce_" plus ID, defaulting to false, so the
    /// flag outlasts the session. Levels that share an ID also share the flag.
    /// </summary>
    public bool TrialOnce
    {
        get
        {
            return xDataPrefs.Get("UserDocument", string.Format("TrialOnce_{0}", ID), false);
        }

        set
        {
            xDataPrefs.Set("UserDocument", string.Format("TrialOnce_{0}", ID), value);
        }
    }
}

public static class GameMapModelExtension
{
    /// <summary>
    /// "Chapter3" gives 3; anything that does not parse gives 0. A null string throws.
    /// </summary>
    public static int ToChapterValue(this string s)
    {
        int i;
        // Replace removes every "Chapter" and is case-sensitive, so "chapter3" gives 0 while
        // "Chapter-1" gives -1.
        if(int.TryParse(s.Replace("Chapter", string.Empty), out i))
        {
            return i;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Reverses ToChapterValue for values it produced: 3 gives "Chapter3", which parses back to 3,
    /// and 0 gives "Chapter0".
    /// </summary>
    public static string ToChapterString(this int i)
    {
        return string.Format("Chapter{0}", i);
    }
}

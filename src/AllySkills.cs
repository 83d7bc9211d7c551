/*
 * Holds one ally skill's buff and HP-restore values and turns them into display text. Description
 * visits the values in a fixed order. For each value above zero it appends the localized string
 * for the key "ally-skill-" plus the field name, formatted with that value. The two restore
 * entries also pass their frequency as a second argument. Values at or below zero add nothing, so
 * a skill with no positive value yields an empty string.
 */
using System.Text;

[System.Serializable]
public class AllySkills {
    int id;
    string name;
    float attackBuff;
    float selfAttackBuff;
    float criticalBuff;
    float selfCriticalBuff;
    float ammoBuff;
    float selfAmmoBuff;
    float restoreFrequency;
    float restoreHP;
    float selfRestoreFrequency;
    float selfRestoreHP;

    public int ID {
        get { return id; }
        set { id = value; }
    }

    public string Name {
        get { return name; }
        set { name = value; }
    }

    public float AttackBuff {
        get { return attackBuff; }
        set { attackBuff = value; }
    }

    public float SelfAttackBuff {
        get { return selfAttackBuff; }
        set { selfAttackBuff = value; }
    }

    public float CriticalBuff {
        get { return criticalBuff; }
        set { criticalBuff = value; }
    }

    public float SelfCriticalBuff {
         get { return selfCriticalBuff; }
        set { selfCriticalBuff = value; }
    }

    public float AmmoBuff {
        get { return ammoBuff; }
        set { ammoBuff = value; }
    }

    public float SelfAmmoBuff {
        get { return selfAmmoBuff; }
        set { selfAmmoBuff = value; }
    }

    public float RestoreFrequency {
        get { return restoreFrequency; }
        set { restoreFrequency = value; }
    }

    public float RestoreHP {
        get { return restoreHP; }
        set { restoreHP = value; }
    }

    public float SelfRestoreFrequency {
        get { return selfRestoreFrequency; }
        set { selfRestoreFrequency = value; }
    }

    public float SelfRestoreHP {
        get { return selfRestoreHP; }
        set { selfRestoreHP = value; }
    }

    public string Description {
        get {
            // No separator is appended between entries, so any spacing or line break has to come
            // from the localized strings themselves.
            StringBuilder descript = new StringBuilder();

            if (attackBuff > 0) {
                descript.Append(getDesc("attackBuff", attackBuff));
            }
            if (selfAttackBuff > 0) {
                descript.Append(getDesc("selfAttackBuff", selfAttackBuff));
            }
            if (criticalBuff > 0) {
                descript.Append(getDesc("criticalBuff", criticalBuff));
            }
            if (selfCriticalBuff > 0) {
                descript.Append(getDesc("selfCriticalBuff", selfCriticalBuff));
            }
            if (ammoBuff > 0) {
                descript.Append(getDesc("ammoBuff", ammoBuff));
            }
            if (selfAmmoBuff > 0) {
                descript.Append(getDesc("selfAmmoBuff", selfAmmoBuff));
            }
            // Gated on the HP amount alone: a restore with positive HP and zero frequency still
            // appears, with 0 passed as the second format argument. The frequencies never get an
            // entry of their own.
            if (restoreHP > 0) {
                descript.Append(getDesc("restoreHP", restoreHP, restoreFrequency));
            }
            if (selfRestoreHP > 0) {
                descript.Append(getDesc("selfRestoreHP", selfRestoreHP, selfRestoreFrequency));
            }

            return descript.ToString();
        }
    }

    /// <summary>
    /// params packs the values into an object array. For example, tag "restoreHP" with 5 and 2
    /// looks up "ally-skill-restoreHP" and formats it with [5, 2].
    /// </summary>
    string getDesc(string tag, params object[] parameters) {
        return Localization.Format(string.Format("ally-skill-{0}", tag), parameters);
    }
}

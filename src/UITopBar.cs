/*
 * PlayMaker UI action that mirrors the player's cash, diamonds, stamina, experience and level onto
 * the top bar. OnEnter loads the values straight into the backing fields and redraws without
 * animation. OnUpdate then passes fresh values through the property setters every frame, and these
 * react only to real changes by broadcasting a PlayAudioEffect sound and animating the widgets.
 * Experience is drawn relative to CurrentLevel, which RefreshExp moves one level at a time toward
 * GameManager.PlayerLevel.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("UI")]
public class UITopBar : FsmStateAction
{
    public GameObject Cash;
    public GameObject Diamond;
    public GameObject Stamina;
    public ProgressGrid StaminaProgress;
    public GameObject Exp;
    public GameObject ExpLabel;
    public UILabel LevelLabel;
    public AudioClip cashChangeAudio;
    public AudioClip diamondChangeAudio;
    public AudioClip staminaChangeAudio;

    uint currentCash;
    uint currentDiamond;
    int currentStamina;
    uint currentExp;
    uint currentLevel;

    uint CurrentCash
    {
        get
        {
            return this.currentCash;
        }

        set
        {
            // Because of this check, the per-frame assignments from OnUpdate sound and animate
            // only when the value actually changes.
            if (this.currentCash != value)
            {
                this.currentCash = value;
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", this.cashChangeAudio);
                this.Refresh(true);
            }
        }
    }

    uint CurrentDiamond
    {
        get
        {
            return this.currentDiamond;
        }

        set
        {
            if (this.currentDiamond != value)
            {
                this.currentDiamond = value;
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", this.diamondChangeAudio);
                this.Refresh(true);
            }
        }
    }

    int CurrentStamina
    {
        get
        {
            return this.currentStamina;
        }

        set
        {
            if (this.currentStamina != value)
            {
                this.currentStamina = value;
                Messenger.Broadcast<AudioClip>("PlayAudioEffect", this.staminaChangeAudio);
                this.RefreshStamina(true);
            }
        }
    }

    uint CurrentExp
    {
        get
        {
            return this.currentExp;
        }

        set
        {
            if (this.currentExp != value)
            {
                this.currentExp = value;
                this.RefreshExp(true);
            }
        }
    }

    uint CurrentLevel
    {
        get
        {
            return this.currentLevel;
        }

        // Unlike the other setters, this one has no change check and rewrites the localized label
        // on every assignment.
        set
        {
            this.currentLevel = value;
            this.LevelLabel.text = Localization.Format("lb-Lv", this.currentLevel);
        }
    }

    void Refresh(bool tween)
    {
        // Cash and diamond share this method, so a change to either one re-tweens both labels. The
        // second argument is 10 when animating and 0 otherwise.
        var speedPerSecond = tween ? 10 : 0;
        TweenLong.Begin(this.Cash, speedPerSecond, this.CurrentCash);
        TweenLong.Begin(this.Diamond, speedPerSecond, this.CurrentDiamond);
    }

    void RefreshStamina(bool tween)
    {
        // The interval is the gap between stamina and the bar's value, divided by 10. For example,
        // a bar at 40 and stamina at 60 gives 2; without tweening it is 0.
        float interval = tween ? Mathf.Abs(this.CurrentStamina - this.StaminaProgress.value) / 10 : 0;
        TweenLong.Begin(this.Stamina, interval, this.CurrentStamina);
        this.StaminaProgress.Tween(interval, this.CurrentStamina);
    }

    void RefreshExp(bool tween)
    {
        // While the Exp object is inactive in the hierarchy, nothing runs, including the level
        // walk.
        if (this.Exp.activeInHierarchy)
        {
            // The exp values for CurrentLevel and the next level bound the bar. At the player's
            // level the target fraction is (exp - min) / (max - min), so min 100, max 300 and exp
            // 200 give 0.5. This needs CurrentExp to be at least min and max to be above min,
            // because the uint subtraction would otherwise wrap.
            uint min = GameManager.LevelExp(this.CurrentLevel);
            uint max = GameManager.LevelExp(this.CurrentLevel + 1);
            float start = 0;
            uint end = 0;

            if (this.CurrentLevel == GameManager.PlayerLevel)
            {
                start = (float)(this.CurrentExp - min) / (float)(max - min);
                end = this.CurrentExp;
            }
            else if (this.CurrentLevel < GameManager.PlayerLevel)
            {
                start = 1;
                end = max;
            }
            else
            {
                start = 0;
                end = min;
            }
            
            float interval = (tween ? 1 : 0);
            TweenProgress expTween = TweenProgress.Begin(this.Exp, interval, start);

            this.ExpLabel.SetActive(false);

            // When the shown level lags, the bar fills, CurrentLevel rises by one, the bar resets
            // to 0 and RefreshExp runs again. With tween, each step waits for onFinished, and the
            // true argument makes that handler fire once. Without tween, the walk runs straight
            // through until the levels match.
            if (this.CurrentLevel < GameManager.PlayerLevel)
            {
                if (tween)
                {
                    EventDelegate.Add(expTween.onFinished, () =>
                        {
                            this.CurrentLevel += 1;
                            expTween.value = 0;
                            RefreshExp(tween);
                        }, true);
                }
                else
                {
                    this.CurrentLevel += 1;
                    expTween.value = 0;
                    this.RefreshExp(tween);
                }
            }
            else if (this.CurrentLevel > GameManager.PlayerLevel)
            {
                if (tween)
                {
                    EventDelegate.Add(expTween.onFinished, () =>
                        {
                            this.CurrentLevel -= 1;
                            expTween.value = 1;
                            RefreshExp(tween);
                        }, true);
                }
                else
                {
                    this.CurrentLevel -= 1;
                    expTween.value = 1;
                    this.RefreshExp(tween);
                }
            }
            else
            {
                // At the target level this removes any finish handlers on the tween, so the walk
                // stops here.
                expTween.onFinished.Clear();
            }
        }
    }

    public override void OnEnter()
    {
        // Writing the backing fields directly skips the setters, so entering the state plays no
        // sound.
        this.currentCash = GameManager.PlayerCash;
        this.currentDiamond = GameManager.PlayerDiamond;
        this.Refresh(false);

        this.currentStamina = StaminaManager.Instance.Stamina;
        this.RefreshStamina(false);

        this.currentExp = GameManager.PlayerExp;
        this.RefreshExp(false);
        // RefreshExp above runs with the previous CurrentLevel, and it skips the walk if Exp is
        // inactive. This assignment always ends on the player's level and refreshes the label.
        this.CurrentLevel = GameManager.PlayerLevel;

    }

    /// <summary>
    /// Level is not polled here; it follows exp changes through RefreshExp's walk.
    /// </summary>
    public override void OnUpdate()
    {
        this.CurrentCash = GameManager.PlayerCash;
        this.CurrentDiamond = GameManager.PlayerDiamond;
        this.CurrentExp = GameManager.PlayerExp;
        this.CurrentStamina = StaminaManager.Instance.Stamina;
    }
}

/*
 * Runs a daily login reward calendar kept in xDataPrefs. One claim is allowed per day, and claims
 * on following days advance a streak through the rewards list. Update checks each frame for a day
 * change, then moves the highlighted today marker or breaks the streak. OnReceive fetches network
 * time, records the claim and grants coins, diamonds and items multiplied by the VIP factor. Day
 * widgets under days are found by the names from FormatName, so the child names must match the
 * list size.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DailyRewards : MonoBehaviour
{
    const string Index = "DailyRewards";

    /// <summary>
    /// Moment of the last claim; it holds the default DateTime before any claim and after a streak
    /// break.
    /// </summary>
    static DateTime ReceiveTime
    {
        get { return xDataPrefs.Get<DateTime>(Index, "ReceiveTime"); }
        set { xDataPrefs.Set(Index, "ReceiveTime", value); }
    }

    /// <summary>
    /// Length of the claim streak, clamped to 0..8 on write; widgets with an index below it show as
    /// received.
    /// </summary>
    int ReceiveDays
    {
        get { return xDataPrefs.Get<int>(Index, "ReceiveDays"); }
        set { xDataPrefs.Set(Index, "ReceiveDays", Mathf.Clamp(value, 0, 8)); }
    }

    /// <summary>
    /// When RefreshNewToday last handled a day change, so that it handles each new day only once.
    /// </summary>
    static DateTime TodayTime
    {
        get { return xDataPrefs.Get<DateTime>(Index, "TodayTime"); }
        set { xDataPrefs.Set(Index, "TodayTime", value); }
    }

    /// <summary>
    /// Day number highlighted as today, turned into a widget name by FormatName.
    /// </summary>
    int TodayCount
    {
        get { return xDataPrefs.Get<int>(Index, "TodayCount"); }
        set { xDataPrefs.Set(Index, "TodayCount", Mathf.Clamp(value, 0, 8)); }
    }

    public static bool IsNewDay
    {
        get { return NetworkTime.IsNewDay(ReceiveTime); }
    }

    static bool IsNewToday
    {
        // Needs NetworkTime.IsNewDay to hold both for the last claim and for the last day-change
        // handling.
        get { return IsNewDay && NetworkTime.IsNewDay(TodayTime); }
    }

    public AudioClip buttonAC;
    public AudioClip nullAC;

    public GameObject btnReceive;
    public GameObject btnVIP;
    public UILabel labRemainTime;
    public Transform days;

    string Today { get { return FormatName(TodayCount); } }
    bool doing;

    [Serializable]
    public class DailyReward
    {
        public int Coin;
        public int Diamond;
        public int Decelerate;
        public int Health;
        public int Epinephrine;
        public int C4;
        public int Invincible;
    }

    public List<DailyReward> rewards;

    void Awake()
    {
        InitDays();
    }

    void OnEnable()
    {
        RefreshDays();
    }

    void OnLocalize()
    {
        InitDays();
    }

    /// <summary>
    /// Fills each day widget's texts; OnLocalize runs it again so the day labels and item names
    /// follow the language.
    /// </summary>
    void InitDays()
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            string dayName = FormatName(i + 1);
            Transform t = days.FindChild(dayName);
            t.FindChild("lbDay").GetComponent<UILabel>().text = Localization.Format("lb-daily-day", dayName);
            t.FindChild("lbCoin").GetComponent<UILabel>().text = rewards[i].Coin.ToString();

            GameObject diamond = t.FindChild("lbDiamond").gameObject;
            GameObject lbItem = t.FindChild("lbItem").gameObject;
            diamond.SetActive(false);
            lbItem.SetActive(false);

            // Diamond days show only the diamond count; other days show an item. If several item
            // counts are nonzero, the last one checked sets the label and the sprite.
            if (rewards[i].Diamond > 0)
            {
                diamond.GetComponent<UILabel>().text = rewards[i].Diamond.ToString();
                diamond.SetActive(true);
            }
            else
            {
                UISprite spReward = t.FindChild("spReward").GetComponent<UISprite>();
                Action<string, int> itemText = (name, value) =>
                {
                    lbItem.GetComponent<UILabel>().text = string.Format("{0} x{1}", Localization.Get(name), value);
                    spReward.spriteName = string.Format("mrjl_{0}", name.ToLower());
                };

                /// 道具显示
                if (rewards[i].Decelerate > 0)
                {
                    itemText("Decelerate", rewards[i].Decelerate);
                }
                if (rewards[i].Health > 0)
                {
                    itemText("Health", rewards[i].Health);
                }
                if (rewards[i].Epinephrine > 0)
                {
                    itemText("Epinephrine", rewards[i].Epinephrine);
                }
                if (rewards[i].C4 > 0)
                {
                    itemText("C4", rewards[i].C4);
                }
                if (rewards[i].Invincible > 0)
                {
                    itemText("Invincible", rewards[i].Invincible);
                }
                lbItem.SetActive(true);
                spReward.MakePixelPerfect();
            }
        }
    }

    void RefreshDays()
    {
        for (int i = 0; i < rewards.Count; i++)
        {
            string name = FormatName(i + 1);
            Transform t = days.FindChild(name);

            UISprite spToday = t.FindChild("SpriteToday").GetComponent<UISprite>();
            // Compared by name, so with 7 rewards a TodayCount of 7 or of 8 both highlight the
            // widget named 6+.
            spToday.alpha = name == Today ? 1 : 0;

            UISprite spReceived = t.FindChild("SpriteReceived").GetComponent<UISprite>();
            spReceived.alpha = i < ReceiveDays ? 1 : 0;
            UISprite received = spReceived.transform.FindChild("Sprite").GetComponent<UISprite>();
            received.fillAmount = i < ReceiveDays ? 1 : 0;
        }
        btnReceive.SetActive(IsNewDay);
        btnVIP.SetActive(IsNewDay);
    }

    public void OnReceive()
    {
        // doing blocks repeated taps while the network time request is pending; it is cleared
        // whether or not a time came back.
        if (!doing && IsNewDay)
        {
            Messenger.Broadcast("PlayAudioEffect", buttonAC);
            doing = true;
            NetworkTime.Run((datetime) =>
            {
                if (datetime.HasValue)
                {
                    ReceiveTime = datetime.Value;
                    ReceiveDays++;

                    // Picks the reward for this streak day: with 7 rewards, streak 3 gives index 2
                    // and streak 8 gives index 6, so days past the end of the list repeat the last
                    // reward.
                    int day = ReceiveDays > rewards.Count ? rewards.Count - 1 : ReceiveDays - 1;
                    GameManager.PlusOrMinusPlayerCash(rewards[day].Coin * GameManager.VIPFactor);
                    GameManager.PlusOrMinusPlayerDiamond(rewards[day].Diamond * GameManager.VIPFactor);

                    //增加道具
                    ItemsDataBase.Instance.GetItem("Decelerate").ItemsStock += rewards[day].Decelerate * GameManager.VIPFactor;
                    ItemsDataBase.Instance.GetItem("Health").ItemsStock += rewards[day].Health * GameManager.VIPFactor;
                    ItemsDataBase.Instance.GetItem("Epinephrine").ItemsStock += rewards[day].Epinephrine * GameManager.VIPFactor;
                    ItemsDataBase.Instance.GetItem("C4").ItemsStock += rewards[day].C4 * GameManager.VIPFactor;
                    ItemsDataBase.Instance.GetItem("Invincible").ItemsStock += rewards[day].Invincible * GameManager.VIPFactor;


                    DEBUG.Log(string.Format("Receive at day {0}|{1}", ReceiveDays, ReceiveTime));

                    // The received mark of the day just claimed fills from 0 to 1 over half a
                    // second.
                    string name = FormatName(ReceiveDays);
                    UISprite spReceived =
                        days.FindChild(name).FindChild("SpriteReceived").GetComponent<UISprite>();
                    spReceived.alpha = 1;
                    UISprite received = spReceived.transform.FindChild("Sprite").GetComponent<UISprite>();
                    received.fillAmount = 0;
                    DOTween.To(() => received.fillAmount, v => received.fillAmount = v, 1, .5f).Play();

                    btnReceive.SetActive(false);
                    btnVIP.SetActive(false);
                }
                doing = false;
            });
        }
    }

    public void VIP()
    {
        // Players without VIP get an alert instead; on OK, OnReceive is handed to
        // GameManager.BuyVIP as its callback.
        if (GameManager.VIP > 0)
        {
            OnReceive();
        }
        else
        {
            Messenger.Broadcast("PlayAudioEffect", nullAC);
            UIPopup.ShowAlert("msg-not-vip", result =>
            {
                if (result == UIPopupResult.OK)
                {
                    GameManager.BuyVIP(OnReceive, false);
                }
            });
        }
    }

    void Update()
    {
        RefreshNewToday();

        // Without network time the countdown cannot be computed, so a no-internet message is
        // shown.
        if (NetworkTime.UtcNow.HasValue)
        {
            labRemainTime.text = IsNewDay ? string.Empty : Localization.Format("lb-daily-remain-time", RemainTime);
        }
        else
        {
            labRemainTime.text = Localization.Get("msg-no-internet-time");
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            // On resume, the buttons are refreshed once the network time request returns, whatever
            // its result.
            NetworkTime.Run((datetime) =>
            {
                btnReceive.SetActive(IsNewDay);
                btnVIP.SetActive(IsNewDay);
            });
        }
    }

    void RefreshNewToday()
    {
        // Stamping TodayTime first makes this block run only once for each day change.
        if (IsNewToday)
        {
            TodayTime = NetworkTime.UtcNow.Value;
            // Counts whole days since the claim moment, not calendar days: a claim at 23:00
            // checked at 00:30 two days later is 25.5 hours, so Days is 1 and the streak holds. A
            // default ReceiveTime lies years back, so before the first claim this always resets.
            if ((NetworkTime.UtcNow.Value - ReceiveTime).Days >= 2)
            {
                DEBUG.Log(string.Format("Break after day {0}", ReceiveDays));
                ReceiveTime = default(DateTime);
                ReceiveDays = 0;
                TodayCount = 1;
            }
            else
            {
                // At the cap of 8 the streak drops back to 7, so the next claim can still
                // increment and land on the last reward.
                if (ReceiveDays == 8)
                {
                    ReceiveDays--;
                }
                TodayCount++;
            }
            RefreshDays();
        }
    }

    public static string RemainTime
    {
        get
        {
            if (NetworkTime.UtcNow.HasValue)
            {
                if (IsNewDay)
                {
                    return string.Empty;
                }
                // Time left until the next midnight of NetworkTime.UtcNow: at 18:30:00 this gives
                // 05:30:00.
                TimeSpan ts = TimeSpan.FromDays(1);
                return FormatTime(ts.Subtract(NetworkTime.UtcNow.Value.TimeOfDay));
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Produces [-][days.]hh:mm:ss, with the day part only when nonzero; the sign is written once
    /// and every part uses absolute values.
    /// </summary>
    private static string FormatTime(TimeSpan ts)
    {
        var appendSb = new System.Text.StringBuilder();
        if (ts.Ticks < 0)
        {
            appendSb.Append('-');
        }
        if (ts.Days != 0)
        {
            appendSb.Append(Math.Abs(ts.Days));
            appendSb.Append('.');
        }
        appendSb.Append(Math.Abs(ts.Hours).ToString("D2"));
        appendSb.Append(':');
        appendSb.Append(Math.Abs(ts.Minutes).ToString("D2"));
        appendSb.Append(':');
        appendSb.Append(Math.Abs(ts.Seconds).ToString("D2"));
        return appendSb.ToString();
    }

    private string FormatName(int idx)
    {
        // Day numbers from the list size upward share one name: with 7 rewards, 1 to 6 map to "1"
        // to "6", and 7 or more map to "6+".
        return idx >= rewards.Count ? string.Format("{0}+", rewards.Count - 1) : idx.ToString();
    }
}

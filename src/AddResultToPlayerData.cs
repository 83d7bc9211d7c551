/*
 * Settles a finished level. On a win it turns the two mission flags into a 1 to 3 star rating,
 * reports it to analytics, multiplies and adds the coin reward, records unlock progress and may
 * grant the Gatling. On a loss it adjusts coins for fruit and infinity modes. Both paths then add
 * the coins and gems values to the player's cash and diamonds, and the action finishes at once
 * unless the Gatling popup is shown.
 */
using UnityEngine;

using HutongGames.PlayMaker;

[ActionCategory("Data")]
public class AddResultToPlayerData : FsmStateAction
{
    public FsmInt coins;

    public FsmInt gems;

    public FsmBool mission1;
    public FsmBool mission2;

    public bool isVictory;

    /// <summary>
    /// Star label sent with the analytics event. Rate is always 1 to 3 here, so one of the cases
    /// always sets it.
    /// </summary>
    string tdValue;

    public override void OnEnter()
    {
        int rate = 0;
        bool gatlingPopup = false;
        GameMapModel mapModel = GameManager.CurrentPlayingGameMap;
        if (isVictory)
        {
            ///计算3星个数
            rate = 1;
            if (mission1.Value) rate++;
            if (mission2.Value) rate++;

            switch (rate)
            {
                case 1:
                    tdValue = "1Star";
                    break;
                case 2:
                    tdValue = "2Star";
                    break;
                case 3:
                    tdValue = "3Star";
                    break;
            }
            TDAnalyticsPlugin.TrackingEventWithSingleParam("Levels", mapModel.ChapterValue + "-" + mapModel.UnLockIndex, "End", tdValue);

            //增加金币
            coins.Value = coins.Value * 3 + mapModel.Reward * (1 + (rate - 1));

            //设置解锁关卡
            GameManager.ChapterUnlockIndex[mapModel.Chapter].CurrentUnlockIndex = mapModel.UnLockIndex;

            //显示每关3星数
            mapModel.PlayerMap.MapValue = rate;

            // At 174 total stars the Gatling is granted only once, because the IsPurchased check
            // stops the popup from repeating. The popup callback then calls Finish instead.
            if (GameMapDataBase.Instance.Stars >= GameManager.GoldGatlingStars)
            {
                GunModel gun = ItemsDataBase.Instance.GetGunByID("Gatling");
                if (gun != null)
                {
                    if (!gun.IsPurchased)
                    {
                        gun.IsPurchased = true;
                        //直接生成Gatling
                        GameManager.View3DMsg = new GameManager.View3DMessage() { GunID = gun.ID };
                        gatlingPopup = true;
                        UIPopup.ShowCustomized(UIPopup.Type.Horizontal, "msg-got-gatling", delegate (UIPopupResult result)
                        {
                            Finish();
                        });
                    }
                }
            }

            int nextChapter = mapModel.ChapterValue + 1;
            // The next chapter unlocks only if UIMapChapter.Infos has an entry for it and the
            // player's total stars meet that entry's star requirement.
            if ((UIMapChapter.Infos.ContainsKey(nextChapter)) && (UIMapChapter.Infos[nextChapter].Stars) <= GameMapDataBase.Instance.Stars)
            {
                GameManager.ChapterUnlocked = nextChapter;
            }

            //是否为试玩模式
            GameManager.CurrentPlayingGameMap.TrialOnce = GameManager.IsOnTrial;

            int chap = GameManager.ChapterUnlocked;
            // Saves the unlocked chapter and its unlock index as "chapter-index". This runs before
            // the fruit and infinity overrides below, so it stores the value from before them.
            xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "ChapterLevel", chap + "-" + GameManager.ChapterUnlockIndex[chap.ToChapterString()].CurrentUnlockIndex);
        }
        else
        {
            if (GameController.Instance.IsFruitMode)
            {
                // In fruit mode the coins counted during play replace the FSM value. If infinity
                // mode is also set, that amount is then multiplied by 10.
                coins.Value = GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Coins.ToString()].Value;
            }
            if (GameController.Instance.IsInfinityMode)
            {
                coins.Value = coins.Value * 10;
            }
        }

        //增加游戏币
        GameManager.PlusOrMinusPlayerCash(coins.Value);
        //增加钻石币
        GameManager.PlusOrMinusPlayerDiamond(gems.Value);

        // These run after both branches, so on fruit and infinity maps they overwrite any chapter
        // unlocked by a win.
        if(mapModel.Infinity == MapMode.Fruit){
            GameManager.ChapterUnlocked = 2;
        }

		if(mapModel.Infinity == MapMode.Infinity){
			GameManager.ChapterUnlocked = 3;
		}

        if (!gatlingPopup) Finish();
    }

}

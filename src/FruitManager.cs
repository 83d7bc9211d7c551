/*
 * Runs the clock and end condition of a fruit level and applies the effect of each hit. In the
 * FruitTime mode, the time left is the level duration plus a running adjustment, durationFix,
 * minus the shared PlayMaker game time. Fruit hits raise the adjustment, while bird hits and
 * misses lower it. In other modes a bird hit damages the player instead, and the level ends when
 * health reaches zero. Update watches whichever end condition applies and sets the global gaming
 * state once. Star box hits roll one of six drops, spawn it from a pool near the box and count it
 * in the statistics.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using PathologicalGames;

public class FruitManager : MonoBehaviour
{

    /// <summary>
    /// Level length on the GamingTime clock. It stays at 60 when the unlock index is not 1 to 3,
    /// and in that case fruitTimeAdd stays 0.
    /// </summary>
    private float duration = 60.0f;
    private FsmFloat gameTime;
    /// <summary>
    /// Sum of all time bonuses and penalties so far: a positive value extends the level and a
    /// negative one shortens it.
    /// </summary>
    private float durationFix;

    private float birdTimeAdd;
    private float birdHPAdd;
    private float fruitTimeAdd;
    private float fruitPointAdd;
    private float missTimeAdd;

    private int hard = 1;
    private bool isFruitTime = true;

    public static FruitManager Instance { get; private set; }
    /// <summary>
    /// Example: duration 90, gameTime 30 and durationFix -9 give 51. The clamp keeps the result
    /// between 0 and duration.
    /// </summary>
    public float DurationLeft { get { return Mathf.Clamp(duration + durationFix - gameTime.Value, 0F, duration); } }
    /// <summary>
    /// Fraction of the level left, from 0 to 1.
    /// </summary>
    public float DurationLeftInPercent { get { return DurationLeft / duration; } }

    void Awake()
    {
        Instance = this;
        hard = GameManager.CurrentPlayingGameMap.UnLockIndex;
        switch (hard)
        {
            case 1:
                duration = 60;
                fruitTimeAdd = 2.0f;
                break;
            case 2:
                duration = 90;
                fruitTimeAdd = 1.5f;
                break;
            case 3:
                duration = 120;
                fruitTimeAdd = 1.0f;
                break;
            default:
                break;
        }

        // The bird penalty grows with difficulty: at unlock index 2 each bird costs 18.
        birdTimeAdd = -9.0f * hard;
        birdHPAdd = -50;
        missTimeAdd = -3.0f;
        gameTime = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
        // Cached once here. HitBird, HitFruit and Update branch on it, while MissHitFruit reads
        // the level mode again.
        isFruitTime = (GameController.Instance.CurrentPlayingMap.LevelMode == LevelMode.FruitTime);
    }

    void Update()
    {
        if (isFruitTime)
        {
            if (DurationLeft <= 0)
            {
                // Disabling the component stops Update, so the finish state is written only once.
                enabled = false;
                // Both modes end in the FruitFinish state, whose value is read from its PlayMaker
                // enum variable.
                FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/6.FruitFinish").Value;
            }
        }
        else
        {
            if (GameController.Instance.Player.Health.Get() <= 0)
            {
                enabled = false;
                FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState").Value = FsmVariables.GlobalVariables.GetFsmInt("GAMING/GamingState/Enum/6.FruitFinish").Value;
            }
        }
    }

    public float BirdHitAdd { get { return isFruitTime ? birdTimeAdd : birdHPAdd; } }
    public void HitBird()
    {
        if (isFruitTime)
        {
            durationFix += birdTimeAdd;
        }
        else
        {
            // birdHPAdd is negative, so negating it passes 50 as damage.
            GameController.Instance.PlayerDamageHandler.Damage(-birdHPAdd);
        }
    }

    public float FruitHitAdd { get { return fruitTimeAdd; } }
    public void HitFruit()
    {
        if (isFruitTime)
        {
            durationFix += fruitTimeAdd;
            // Capping durationFix at the elapsed game time keeps duration + durationFix - gameTime
            // at most duration, so bonuses cannot bank time past a full clock. Example: gameTime
            // 10 and durationFix 9, plus 2, gives 11, which is capped to 10 and leaves exactly
            // duration.
            if (durationFix > gameTime.Value)
            {
                durationFix = gameTime.Value;
            }
        }
    }

    public float MissTimeAdd { get { return missTimeAdd; } }
    public void MissHitFruit(FruitDamageableComponent damageHandler)
    {
        // The penalty is applied in every mode, but only the FruitTime mode shows it.
        durationFix += missTimeAdd;

        if (GameController.Instance.CurrentPlayingMap.LevelMode == LevelMode.FruitTime)
        {
            // A fruit with a smaller z than the player shows its miss marker at the left UI
            // anchor, and any other fruit at the right one.
            if (damageHandler.transform.position.z < GameController.Instance.Player.transform.position.z)
            {
                damageHandler.ShowDamageMessage(missTimeAdd, FruitUIManager.Instance.LeftMiss.position, Color.red, 20);
            }
            else
            {
                damageHandler.ShowDamageMessage(missTimeAdd, FruitUIManager.Instance.RightMiss.position, Color.red, 20);
            }
        }
    }

    public void HitStarBox(FruitData fruitData, Vector3 boxPosition)
    {
        // Drop chances are percentages in this fixed order, and each one's index is its case in
        // the switch below.
        float[] posibility = new float[]{fruitData.DiamondDrop, fruitData.HealthDrop, fruitData.DecelerateDrop, fruitData.EpinephrineDrop, fruitData.C4Drop, fruitData.InvincibleDrop};
        float percent = Random.value * 100;
        float cumulativeChance = 0;
        int requestIndex = -1;
        // Picks the first drop whose running total exceeds the roll. Example: with Diamond 10 and
        // Health 20, a roll of 25 passes 10 and then stops at 30 on Health. If the chances add up
        // to no more than the roll, the index stays -1 and nothing drops.
        for (int i=0; i<posibility.Length; ++i)
        {
            cumulativeChance += posibility[i];
            if (percent < cumulativeChance)
            {
                requestIndex = i;
                break;
            }
        }

        switch (requestIndex)
        {
            case 0:
                GenerateItem("Diamond", boxPosition);
                // A diamond only counts in the statistics. Each other drop also adds one to that
                // item's stock.
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Diamond.ToString()].Value++;
                break;
            case 1:
                GenerateItem("Health", boxPosition);
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Health.ToString()].Value++;
                ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Health.ToString()).ItemsStock++;
                break;
            case 2:
                GenerateItem("Decelerate", boxPosition);
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Decelerate.ToString()].Value++;
                ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Decelerate.ToString()).ItemsStock++;
                break;
            case 3:
                GenerateItem("Epinephrine", boxPosition);
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Epinephrine.ToString()].Value++;
                ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Epinephrine.ToString()).ItemsStock++;
                break;
            case 4:
                GenerateItem("C4", boxPosition);
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.C4.ToString()].Value++;
                ItemsDataBase.Instance.GetItem(ItemModel.ItemName.C4.ToString()).ItemsStock++;
                break;
            case 5:
                GenerateItem("Invincible", boxPosition);
                GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Invincible.ToString()].Value++;
                ItemsDataBase.Instance.GetItem(ItemModel.ItemName.Invincible.ToString()).ItemsStock++;
                break;
            default:
                break;
        }
    }

    void GenerateItem(string itemName, Vector3 spawnPosition)
    {
        // Scatters the item up to 2 units from the box on the ground plane, at a fixed height of
        // 0.5.
        Vector2 point = Random.insideUnitCircle * 2.0f;
        Vector3 spawn = new Vector3(spawnPosition.x + point.x, 0.5f, spawnPosition.z + point.y);
        PoolManager.Pools["POOL_MONSTERS"].Spawn(GamingResourceManager.Load<Transform>("Prefabs/" + itemName), spawn, Quaternion.identity);
    }
}

using UnityEngine;

/// <summary>
/// This script is used to destroy monsters
/// </summary>
public class ObjectDamageHandler : vp_DamageHandler
{
    private FruitInfo fruitInfo;
    private bool isBird;

    /// <summary>
    /// 怪物死亡处理
    /// </summary>
    public override void Die()
    {

        // A disabled handler skips everything, including the despawn and any rewards.
        if (!enabled)
            return;
        if (m_Audio != null)
        {
            m_Audio.pitch = Time.timeScale;
            m_Audio.PlayOneShot(DeathSound);
        }

        // This is read before despawning. Names starting with "fruit0" count as birds and never
        // reach the fruit branch below, even though they also start with "fruit".
        isBird = transform.name.StartsWith("fruit0");

        if (transform.GetComponent<GrenadeInfo>())
            transform.GetComponent<GrenadeInfo>().HideAllHight();

        // The object goes back to the POOL_MONSTERS pool instead of being destroyed, so it must be
        // reusable after OnSpawned.
        PathologicalGames.PoolManager.Pools["POOL_MONSTERS"].Despawn(this.transform);//destroyed the monsters and Unused the current Gameone.

        // the script no longer handles death itself. instead it pokes the set of objects assigned to 
        // DeathSpawnObjects and lets them do with the death as they wish. usually your standard death is
        // to spawn a rigidbody version of the mesh, deactivate the mesh and do some other particle stuff.
        //生成怪物死亡预设
        foreach (var item in DeathSpawnObjects)
        {

            if (item != null)
            {
                vp_Utility.Instantiate(item, transform.position, transform.rotation);
            }
        }


        //fruit mode
        if (GameController.Instance.IsFruitMode)
        {
            if (isBird)
            {
                FruitManager.Instance.HitBird();
            }
            else
            {
                fruitInfo = GetComponent<FruitInfo>();
                if (name.StartsWith("starbox"))
                {
                    FruitManager.Instance.HitStarBox(fruitInfo.CurrentFruitData, transform.position);
                }
                else if (name.StartsWith("fruit") && fruitInfo != null)
                {
                    // Coins, points and the kill count are added, and then TotalScore is set to
                    // the running points total.
                    GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Coins.ToString()].Value +=
                        fruitInfo.CurrentFruitData.GetCoins;
                    GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Points.ToString()].Value +=
                        fruitInfo.CurrentFruitData.GetPoints;
                    GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.MonstersNum.ToString()].Value += 1;
                    FruitManager.Instance.HitFruit();
                    ScoreController.Instance.TotalScore = GameController.Instance.StatisticalInfo[GameController.StatisticalInfoType.Points.ToString()].Value;
                }
            }
        }
    }

    /// <summary>
    /// PoolManager calls this when the object is reused, so a pooled monster comes back from its
    /// reset state.
    /// </summary>
    public void OnSpawned()
    {
        Reset();
    }

    /// <summary>
    /// Leaves bullet holes in place.
    /// </summary>
    protected override void RemoveBulletHoles()
    {
    }
}

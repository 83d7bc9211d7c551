using UnityEngine;

using HutongGames.PlayMaker;
/// <summary>
/// Spawns the rest of the wave one by one from just below the owner, using SubInterval spacing, and
/// sets waitTime to cover the whole glide.
/// </summary>
[ActionCategory("FPS")]
public class GlideMonster : FsmStateAction
{
    public FsmOwnerDefault gameObject;
    public FsmVector3 scale;
    public FsmFloat waitTime;

    MonsterWaves[] currentWaveData;
    MonsterWaves currentWave;
    Vector3 spawnPos;
    string glideStartPos;
    FsmFloat gameTime = 0;
    float nextSpawnTime;
    int waveDataIndex = 1;
    public override void OnEnter()
    {
        // Flattens y of the scale to 0.1 while keeping x and z.
        scale.Value = new Vector3(scale.Value.x, 0.1f, scale.Value.z);
        gameTime = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
        spawnPos = Owner.transform.position + new Vector3(0, -0.5f, 0);
        // A new wave (a pooled owner spawned again) drops from its first glider; the same wave,
        // entered again, goes on with the gliders still to come.
        if (currentWaveData != GameController.Instance.AllLiveMonsters[Owner].CurrentWaveData)
            waveDataIndex = 1;
        currentWaveData = GameController.Instance.AllLiveMonsters[Owner].CurrentWaveData;
        glideStartPos = currentWaveData[0].AttackPositionNames[0];
        // Requires at least two wave entries, e.g. 4 entries with SubInterval 2 at height 9 gives
        // 3*2 + 9/4.5 = 8.
        waitTime.Value = (currentWaveData.Length - 1) * currentWaveData[1].SubInterval + Owner.transform.position.y / 4.5f;
        nextSpawnTime = gameTime.Value;
    }

    public override void OnUpdate()
    {
        if (gameTime != null && currentWaveData != null && currentWaveData.Length > 0)
        {
            // A spawn fires once its scheduled time has passed, however late the frame.
            if (gameTime.Value - nextSpawnTime > 0 && waveDataIndex < currentWaveData.Length)
            {
                currentWave = currentWaveData[waveDataIndex];
                GameController.Instance.InstantiateMonster(currentWave, spawnPos, glideStartPos);
                nextSpawnTime += currentWave.SubInterval;
                waveDataIndex++;
            }
        }
    }
}

/*
 * Drives a level's monster spawning from database wave rows. Awake loads monster properties and
 * the wave table and pre-creates pools. Start places rows with WaveID 0 or less and queues the
 * rest. DoMonsterWave groups the queue into waves. Update then starts each wave through StartWave,
 * which assigns random spawn offsets, and calls GenerateMonster as each offset passes. In infinity
 * mode, finishing the last wave switches to replaying random waves near the end.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using PathologicalGames;

public class NormalMode : MonoBehaviour
{
    public static NormalMode Instance { get; private set; }

    private const string FSM_GAMING_TIME = "GAMING/Statistics/GamingTime";

    private FsmFloat gameTime = 0;
    private List<MonsterWaves> monsterWaves = new List<MonsterWaves>();
    /// <summary>
    /// Wave rows keyed by WaveID. Update and StartWave read keys 1 to Count, so WaveIDs are
    /// expected to run contiguously from 1.
    /// </summary>
    private Dictionary<int, MonsterWaves[]> waveDic = new Dictionary<int, MonsterWaves[]>();
    private MonsterProps[] monsterProps;
    private MonsterWaves[] monsterWaveData;
    private MonsterWaves[] currentWaveData;
    
    private int chapterID, levelID, branchID;
    private float currentWaveTime = 0;
    
    private int waveDataIndex = 0;
    /// <summary>
    /// Key of the next wave to start. StartWave increments it, so once wave N has started it holds
    /// N+1.
    /// </summary>
    private int waveIndex = 1;
    private bool isNextWave = true;
    
    private int delayTime = 0;
    private int[] totalDelayTime;
    private int restTime = 0;
    private float gameTimePoint = 0;

    private bool isWaveLoop;
    private int[] loopArr;
    private int waveLoopCount = 0;
    private int levelGrade = 1;
    /// <summary>
    /// The two most recently chosen loop offsets. GetNextWaveIndex excludes both from its next
    /// pick.
    /// </summary>
    private List<int> randomLibary = new List<int>();
    private int loopRange = 12;
    private List<int> loopList = new List<int>();

    private int rowCount;
    private int offsetIndex;

    void Awake()
    {
        Instance = this;

        gameTime = FsmVariables.GlobalVariables.GetFsmFloat(FSM_GAMING_TIME);

        chapterID = GameController.Instance.CurrentPlayingMap.ChapterValue;
        levelID = GameController.Instance.CurrentPlayingMap.UnLockIndex;
        branchID = GameController.Instance.CurrentPlayingMap.Branch;

        monsterProps = DatabaseManager.GetAllByTable<MonsterProps>("MonsterProps");
        // Infinity mode takes its starting grade from the first row; normal mode uses the chapter
        // number as the grade.
        if (GameController.Instance.IsInfinityMode)
        {
            monsterWaveData = DatabaseManager.GetManyByTable<MonsterWaves>(chapterID.ToString(), levelID.ToString(), branchID.ToString(), "InfinityWave");
            levelGrade = monsterWaveData[0].Grade;
        }
        else
        {
            monsterWaveData = DatabaseManager.GetManyByTable<MonsterWaves>(chapterID.ToString(), levelID.ToString(), branchID.ToString(), "MonsterWaves");
            levelGrade = chapterID;
        }

        int monsterID = 0;
        string monsterModel = string.Empty;

        rowCount = monsterWaveData.Length;
        int len = rowCount;
        // IDs in the rows are 1-based indexes into monsterProps. A row with a positive SubID gets
        // pools for the SubID monster only, matching what InstantiateMonster spawns; every other
        // row gets pools for its MonsterID.
        while (len > 0)
        {
            --len;
            if (monsterWaveData[len].SubID > 0)
                monsterID = monsterWaveData[len].SubID - 1;
            else
                monsterID = monsterWaveData[len].MonsterID - 1;

            monsterModel = monsterProps[monsterID].Model;

            GameController.Instance.CreateMonsterPrefabPool(monsterModel);
            GameController.Instance.CreateMonsterWeaponsPrefabPool(monsterProps[monsterID].WeaponId);
        }
    }

	// Use this for initialization
	void Start ()
    {
        rowCount = monsterWaveData.Length;
        for (int j = 0; j < rowCount; ++j)
        {
            // Rows with a positive WaveID are queued for DoMonsterWave. The rest are placed now at
            // their first named position and rotation, in Patrol mode.
            if (monsterWaveData[j].WaveID > 0)
            {
                monsterWaves.Add(monsterWaveData[j]);
                continue;
            }

            int monsterID = monsterWaveData[j].MonsterID - 1;
            // 固定座標的怪物
            string monsterModel = monsterProps[monsterID].Model;

            string posStr = monsterWaveData[j].SpawnPositionNames[0];
            
            Transform monsterTransform = PoolManager.Pools["POOL_MONSTERS"].Spawn(monsterModel, GameController.Instance.AllPositions[posStr].position, Quaternion.identity);
            monsterTransform.name = monsterModel;
            monsterTransform.rotation = GameController.Instance.AllPositions[posStr].rotation;

            // Hostage models are spawned but are not added to AllLiveMonsters and get no monster
            // data.
            if(monsterModel.StartsWith(GameController.Instance.SpecialModelName["Hostage"]))
                continue;

            MonsterInfo monsterInfo = monsterTransform.GetComponent<MonsterInfo>();
            GameController.Instance.AllLiveMonsters.Add(monsterTransform.gameObject, monsterInfo);

            monsterInfo.InitMode = MonsterInfo.InitType.Patrol;
            monsterInfo.MonsterProp = monsterProps[monsterID];
            monsterInfo.MonsterProp.Level = levelGrade;
            monsterInfo.MonsterWave = monsterWaveData[j];
        }

        // If the fixed placements left no live monsters, the waves start at once. Otherwise Update
        // stays idle until DoMonsterWave is called and sets currentWaveData.
        if(GameController.Instance.AllLiveMonsterCount <= 0)
        {
            GameController.Instance.OpenFire = true;
            DoMonsterWave();
        }

        System.GC.Collect();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(gameTime != null && waveDic != null && currentWaveData != null)
        {
            if (waveIndex <= waveDic.Count && isNextWave)
            {
                gameTimePoint = gameTime.Value - currentWaveTime;
                // A final wave of a single row starts only once no monsters are alive, not on the
                // timer.
                if(waveIndex == waveDic.Count && waveDic[waveIndex].Length == 1)
                {
                    if (GameController.Instance.AllLiveMonsterCount <= 0)
                    {
                        isNextWave = false;
                        StartWave();
                        currentWaveTime = gameTime.Value;
                    }
                }
                else if ((gameTimePoint > 0 && gameTimePoint < 1) || GameController.Instance.AllLiveMonsterCount <= 0)
                {
                    isNextWave = false;
                    StartWave();
                    // When a cleared field starts the wave early, spawn offsets are measured from
                    // now instead of the scheduled time.
                    if(GameController.Instance.AllLiveMonsterCount <= 0)
                        currentWaveTime = gameTime.Value;
                }
            }

            if (waveDataIndex < currentWaveData.Length && totalDelayTime != null)
            {
                gameTimePoint = gameTime.Value - currentWaveTime - totalDelayTime[waveDataIndex];
                // An entry fires once its offset has passed, however late the frame. GenerateMonster
                // advances waveDataIndex, so entries with equal offsets fire on consecutive frames.
                if (gameTimePoint > 0)
                    GenerateMonster();
            }
        }
	}

    /// <summary>
    /// Groups the queued rows into waveDic by runs of equal WaveID, so all rows of one wave must be
    /// adjacent; a WaveID that reappears later is added twice and throws. Example: WaveIDs
    /// 1,1,2,3,3 give wave 1 with two rows, wave 2 with one and wave 3 with two. Pointing
    /// currentWaveData at wave 1 enables Update.
    /// </summary>
    public void DoMonsterWave()
    {
        if(monsterWaves.Count <= 0)
            return;

        MonsterWaves firstRow = monsterWaves[0];
        List<MonsterWaves> waveRows = new List<MonsterWaves>();
        waveRows.Add(firstRow);

        rowCount = monsterWaves.Count;
        for (int j = 1; j < rowCount; ++j)
        {
            if (firstRow.WaveID == monsterWaves[j].WaveID)
            {
                waveRows.Add(monsterWaves[j]);
            }
            else
            {
                waveDic.Add(firstRow.WaveID, waveRows.ToArray());
                waveRows.Clear();

                firstRow = monsterWaves[j];
                waveRows.Add(firstRow);
            }
        }

        waveDic.Add(firstRow.WaveID, waveRows.ToArray());
        waveRows.Clear();

        currentWaveTime = gameTime.Value;
        currentWaveData = waveDic[waveIndex];
    }

    void StartWave()
    {
        if(waveIndex <= waveDic.Count)
        {
            currentWaveData = waveDic[waveIndex];

            waveDataIndex = 0;
            delayTime = 0;
            totalDelayTime = new int[currentWaveData.Length];
            restTime = (int)currentWaveData[0].FinishTime;

            rowCount = totalDelayTime.Length;
            // Spreads the rows over the first row's FinishTime, truncated to whole seconds. Each
            // delay is drawn from 0 to the remaining budget minus one, so offsets never decrease
            // and stay below FinishTime; a FinishTime of 0 gives every row offset 0. Example:
            // FinishTime 10 with three rows may draw 4 (rest 6), 5 (rest 1) and 0, giving offsets
            // 4, 9, 9.
            for (int j = 0; j < rowCount; ++j)
            {
                delayTime = Random.Range(0, restTime);
                restTime -= delayTime;

                if (j == 0)
                    totalDelayTime[0] = delayTime;
                else
                    totalDelayTime[j] = totalDelayTime[j - 1] + delayTime;
            }

            ++waveIndex;
        }
    }

    void GenerateMonster()
    {
        if(waveDataIndex < currentWaveData.Length)
        {
            // Rows with a positive SubID spawn nothing here; they only take their turn in the
            // sequence.
            if(currentWaveData[waveDataIndex].SubID <= 0)
            {
                int monsterID = currentWaveData[waveDataIndex].MonsterID - 1;
                string monsterModel = monsterProps[monsterID].Model;

                string posStr = currentWaveData[waveDataIndex].SpawnPositionNames[0];
                Transform monsterTransform = PoolManager.Pools["POOL_MONSTERS"].Spawn(monsterModel, GameController.Instance.AllPositions[posStr].position, Quaternion.identity);
                monsterTransform.name = monsterModel;

                MonsterInfo monsterInfo = monsterTransform.GetComponent<MonsterInfo>();
                GameController.Instance.AllLiveMonsters.Add(monsterTransform.gameObject, monsterInfo);

                if (monsterTransform.name.StartsWith(GameController.Instance.SpecialModelName["Helicopter"]) ||
                    monsterTransform.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
                {
                    GameController.Instance.AllHelicopterAndTruck.Add(monsterTransform);
                }

                // The main state machine stays off while InitMode, MonsterProp and MonsterWave are
                // assigned, and is switched back on only after they are set.
                if (monsterInfo.FSMMainCompo != null)
                    monsterInfo.FSMMainCompo.enabled = false;

                if (currentWaveData[waveDataIndex].SpawnPositionNames.Length > 1)
                    monsterInfo.InitMode = MonsterInfo.InitType.Patrol;
                else
                    monsterInfo.InitMode = MonsterInfo.InitType.Normal;

                monsterInfo.MonsterProp = monsterProps[monsterID];
                monsterInfo.MonsterProp.Level = levelGrade;
                monsterInfo.MonsterWave = currentWaveData[waveDataIndex];

                if (monsterModel.Equals(GameController.Instance.SpecialModelName["Helicopter"]) ||
                    monsterModel.Equals(GameController.Instance.SpecialModelName["RopeMonster"]))
                    monsterInfo.CurrentWaveData = currentWaveData;

                if (monsterInfo.FSMMainCompo != null)
                    monsterInfo.FSMMainCompo.enabled = true;
            }            
        }

        // After the last row of a wave, the next wave's start moves forward by the first row's
        // WaveDuration, and Update's one-second window waits for that time.
        if (waveDataIndex == currentWaveData.Length - 1)
        {
            isNextWave = true;
            currentWaveTime += currentWaveData[0].WaveDuration;
            if (isWaveLoop)
            {
                // While looping, the next wave is counted back from the last one, and the grade
                // rises once every ten loops, at counts 10, 20 and so on.
                waveIndex = waveDic.Count - GetNextWaveIndex();

                ++waveLoopCount;
                if (waveLoopCount % 10 == 0)
                    ++levelGrade;
            }
            else
            {
                //橘子模式生成怪物波數結束
                if (waveIndex == waveDic.Count + 1)
                {
                    // Reached only after the last wave has started, because StartWave left
                    // waveIndex at Count + 1. Infinity mode then fills loopArr with offsets 0 to
                    // 11 and switches to looping.
                    if (GameController.Instance.IsInfinityMode)
                    {
                        loopArr = new int[loopRange];
                        offsetIndex = loopArr.Length - 1;
                        while (offsetIndex >= 0)
                        {
                            loopArr[offsetIndex] = offsetIndex;
                            --offsetIndex;
                        }

                        isWaveLoop = true;
                        randomLibary.Clear();
                        randomLibary.Add(Random.Range(0, loopArr.Length));
                        randomLibary.Add(-1);
                        // Offset 0 replays the last wave and offset 11 the wave eleven before it,
                        // so those keys must exist in waveDic. The -1 matches no offset, so only
                        // the first pick is excluded next time.
                        waveIndex = waveDic.Count - randomLibary[0];

                        ++waveLoopCount;
                        ++levelGrade;
                    }
                    else
                    {
                        if (currentWaveData.Length == 1)
                        {
                            GameController.Instance.IsLastMonster = true;
                            GameController.Instance.CheckVictory = false;
                        }
                        else
                        {
                            GameController.Instance.IsLastMonster = false;
                            GameController.Instance.CheckVictory = true;
                        }
                    }
                }
            }
        }

        ++waveDataIndex;
    }

    /// <summary>
    /// Spawns the SubID monster of a row at a given point in Glide mode and registers it as both a
    /// glide monster and a live one. SubID is 1-based and must be positive, or the props lookup
    /// goes out of range.
    /// </summary>
    public void InstantiateMonster(MonsterWaves monsterWave, Vector3 spawnPos, string glideStartPos)
    {
        int monsterID = monsterWave.SubID;

        string monsterModel = monsterProps[monsterID - 1].Model;
        Transform monsterTransform = PoolManager.Pools["POOL_MONSTERS"].Spawn(monsterModel, spawnPos, Quaternion.identity);
        monsterTransform.name = monsterModel;

        MonsterInfo monsterInfo = monsterTransform.GetComponent<MonsterInfo>();
        GameController.Instance.GlideMonsters.Add(monsterInfo);
        GameController.Instance.AllLiveMonsters.Add(monsterTransform.gameObject, monsterInfo);

        monsterInfo.InitMode = MonsterInfo.InitType.Glide;
        monsterInfo.GlideStartPosition = glideStartPos;
        monsterInfo.MonsterProp = monsterProps[monsterID - 1];
        monsterInfo.MonsterProp.Level = levelGrade;
        monsterInfo.MonsterWave = monsterWave;
    }

    /// <summary>
    /// Returns an offset from 0 to 11 that differs from both recent picks. It stores the offset in
    /// the slot given by waveLoopCount's parity, so the two slots alternate. Example: picks 3 then
    /// 7 leave randomLibary as 3, 7, and a third pick avoids both and overwrites the 3.
    /// </summary>
    private int GetNextWaveIndex()
    {
        loopList.Clear();
        loopList.AddRange(loopArr);

        for (int j = 0; j < randomLibary.Count; ++j)
        {
            if (loopList.Contains(randomLibary[j]))
                loopList.Remove(randomLibary[j]);
        }

        offsetIndex = Random.Range(0, loopList.Count);
        randomLibary[waveLoopCount % 2] = loopList[offsetIndex];

        return loopList[offsetIndex];
    }
}

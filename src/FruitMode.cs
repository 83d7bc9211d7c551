/*
 * Builds the fruit launch schedule for the current map and plays it back against the shared
 * PlayMaker game time. Awake groups the fruit rows by grade and then by segment. For each wave row
 * of the map, it appends randomly chosen segments as numbered waves. Start spawns one ejector from
 * the pool at each child of the FruitMonsters transform and registers it under its child index.
 * Update then steps through the current wave's rows, firing each one at its scheduled time on the
 * launcher that its PositionX selects. After a wave's last row it moves to the next wave, and once
 * the numbered waves run out, each further wave is a random segment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
public class FruitMode : MonoBehaviour
{
    /// <summary>
    /// Waves keyed from 1. Each value holds one segment's fruit rows in table order.
    /// </summary>
    private Dictionary<int, FruitData[]> fruitWaveDic = new Dictionary<int, FruitData[]>();
    /// <summary>
    /// Fruit rows grouped by GradeID.
    /// </summary>
    private Dictionary<int, FruitData[]> fruitSegmentByGrade = new Dictionary<int, FruitData[]>();
    /// <summary>
    /// Segments of one grade, keyed by SegmentID. It is rebuilt for each wave row, so after Awake
    /// it holds the last wave row's grade and supplies the random waves once the numbered ones are
    /// used up.
    /// </summary>
    private Dictionary<int, FruitData[]> fruitSegmentBySegment = new Dictionary<int, FruitData[]>();
    private MonsterProps[] monsterProps;
    private FruitWave[] fruitWaveData;
    private FruitData[] currentFruitWaveData;

    private int chapterID;
    private int levelID;
    private int branchID;
    /// <summary>
    /// Key of the next wave that StartFruitWave loads.
    /// </summary>
    private int waveIndex = 1;
    private float currentWaveTime;
    /// <summary>
    /// Set when the current wave's last row fires, so that Update starts the next wave.
    /// </summary>
    private bool isNextWave = true;
    /// <summary>
    /// Index of the next row to fire in the current wave.
    /// </summary>
    private int waveDataIndex = 0;
    private FsmFloat gameTime = 0f;
    /// <summary>
    /// Game time at which the row at waveDataIndex fires.
    /// </summary>
    float gameTimePoint;
    int tempLength;
    int launcherIndex;

    public static FruitMode Instance { get; private set; }
    void Awake()
    {
        Instance = this;
        gameTime = FsmVariables.GlobalVariables.GetFsmFloat("GAMING/Statistics/GamingTime");
        chapterID = GameController.Instance.CurrentPlayingMap.ChapterValue;
        levelID = GameController.Instance.CurrentPlayingMap.UnLockIndex;
        branchID = GameController.Instance.CurrentPlayingMap.Branch;
        monsterProps = DatabaseManager.GetAllByTable<MonsterProps>("MonsterProps");

        // The grouping needs a non-empty result in which the rows of each grade are contiguous. A
        // grade appearing in two separate runs would reach Dictionary.Add twice and throw.
        FruitData[] data = DatabaseManager.GetManyBetweenTable<FruitData>("FruitSegment", "FruitGrades", "FruitProps");
        int groupKey = data[0].GradeID;
        List<FruitData> dataList = new List<FruitData>();
        tempLength = data.Length;
        for (int i = 0; i < tempLength; ++i)
        {
            if (groupKey == data[i].GradeID)
            {
                dataList.Add(data[i]);
            }
            else
            {
                fruitSegmentByGrade.Add(groupKey, dataList.ToArray());
                groupKey = data[i].GradeID;
                dataList.Clear();
                dataList.Add(data[i]);
            }
        }
        fruitSegmentByGrade.Add(groupKey, dataList.ToArray());

        fruitWaveData = DatabaseManager.GetWaveByTable<FruitWave>(chapterID.ToString(), levelID.ToString(), branchID.ToString(), "FruitWave");

        int fruitWaveDatacount = fruitWaveData.Length;
        int builtWaveCount = 0;
        for (int i = 0; i < fruitWaveDatacount; ++i)
        {
            dataList.Clear();
            fruitSegmentBySegment.Clear();
            // Each wave row's GradeID must be one of the grades grouped above, or this lookup
            // throws KeyNotFoundException.
            data = fruitSegmentByGrade[fruitWaveData[i].GradeID];
            tempLength = data.Length;
            groupKey = data[0].SegmentID;
            for (int j = 0; j < tempLength; ++j)
            {
                if (groupKey == data[j].SegmentID)
                {
                    dataList.Add(data[j]);
                }
                else
                {
                    fruitSegmentBySegment.Add(groupKey, dataList.ToArray());
                    groupKey = data[j].SegmentID;
                    dataList.Clear();
                    dataList.Add(data[j]);
                }
            }
            fruitSegmentBySegment.Add(groupKey, dataList.ToArray());

            // Example: a first wave row with SegmentCount 3 yields waves 1 to 3, and a second row
            // with SegmentCount 2 yields waves 4 and 5.
            tempLength = fruitWaveData[i].SegmentCount;
            for (int j = 0; j < tempLength; ++j)
            {
                // Random.Range with int bounds excludes the upper bound, so segment picks are
                // drawn from keys 1 to Count. Wave keys run consecutively from 1 across all wave
                // rows.
                fruitWaveDic.Add(builtWaveCount + j + 1, fruitSegmentBySegment[UnityEngine.Random.Range(1, fruitSegmentBySegment.Count + 1)]);
            }
            builtWaveCount = fruitWaveDic.Count;
        }

        // MonsterID is a 1-based index into the MonsterProps table. Only the first wave row's
        // monster gets a prefab pool.
        GameController.Instance.CreateMonsterPrefabPool(monsterProps[fruitWaveData[0].MonsterID - 1].Model);
    }

    void Start()
    {
        MonsterInfo mInfo = null;
        Transform mBornTF = null;

        // Each child of FruitMonsters marks one launcher position. Its child index becomes the
        // launcher number that FruitMonsterTrigger derives from PositionX.
        Transform mBornsTF = transform.FindChildByName("FruitMonsters");
        // Every ejector gets the first wave row's monster properties.
        MonsterProps personProp = monsterProps[fruitWaveData[0].MonsterID - 1];
        GameObject mPrefab = GamingResourceManager.Load<GameObject>("Prefabs/FruitEjector");
        tempLength = mBornsTF.childCount;
        for (int i = 0; i < tempLength; ++i)
        {
            mBornTF = PathologicalGames.PoolManager.Pools["POOL_MONSTERS"].Spawn(mPrefab.transform, mBornsTF.GetChild(i).position, Quaternion.identity);
            mInfo = mBornTF.GetComponent<MonsterInfo>();
            mInfo.InitMode = MonsterInfo.InitType.Normal;
            mInfo.MonsterProp = personProp;
            GameController.Instance.AllFruitMonsters.Add(i, mInfo);
            GameController.Instance.AllLiveMonsters.Add(mBornTF.gameObject, mInfo);
        }

        // Wave timing is measured from the game time at which Start runs.
        currentWaveTime = gameTime.Value;
        currentFruitWaveData = fruitWaveDic[waveIndex];
        // Forces a garbage collection after the setup allocations.
        GC.Collect();
    }

    void Update()
    {
        if (gameTime != null && fruitWaveDic != null && currentFruitWaveData != null)
        {
            // StartFruitWave advances waveIndex past the wave that Start already loaded, so the
            // first pass here reloads wave 1 and leaves waveIndex at 2.
            if (isNextWave)
            {
                isNextWave = false;
                StartFruitWave();
                // Row times are offsets from the wave start, equal to TimeRate times WaveDuration.
                // Example: a wave start of 20 with TimeRate 0.5 and WaveDuration 10 fires the row
                // once game time passes 25.
                gameTimePoint = currentWaveTime + currentFruitWaveData[0].TimeRate * currentFruitWaveData[0].WaveDuration;
            }

            if (gameTimePoint < gameTime.Value)
            {
                FruitMonsterTrigger();
                // After the last row, waveDataIndex equals the length and the time point stays
                // unchanged until the next frame starts a new wave.
                if (waveDataIndex < currentFruitWaveData.Length)
                {
                    gameTimePoint = currentWaveTime + currentFruitWaveData[waveDataIndex].TimeRate * currentFruitWaveData[waveDataIndex].WaveDuration;
                }
            }
        }
    }

    private void StartFruitWave()
    {
        if (fruitWaveDic.Count <= 0)
        {
            return;
        }

        // Past the last numbered wave, a random segment from the last-built segment table is
        // played, so the schedule does not end.
        if (waveIndex <= fruitWaveDic.Count)
        {
            currentFruitWaveData = fruitWaveDic[waveIndex];
            waveDataIndex = 0;
        }
        else
        {
            currentFruitWaveData = fruitSegmentBySegment[UnityEngine.Random.Range(1, fruitSegmentBySegment.Count + 1)];
            waveDataIndex = 0;
        }
        waveIndex += 1;
    }

    private void FruitMonsterTrigger()
    {
        // Integer division maps PositionX to a launcher number; for example, 250 gives launcher 2.
        // That number must be a child index registered in Start. A negative result sends nothing
        // and leaves waveDataIndex unchanged.
        launcherIndex = currentFruitWaveData[waveDataIndex].PositionX / 100;
        if (launcherIndex >= 0)
        {
            GameController.Instance.AllFruitMonsters[launcherIndex].CurrentFruitData = currentFruitWaveData[waveDataIndex];
            GameController.Instance.AllFruitMonsters[launcherIndex].FSMMainCompo.SendEvent("StartAttack");
            // On the last row, the wave start moves on by that row's WaveDuration, so the next
            // wave is timed from the end of this one. Example: a start of 20 with WaveDuration 10
            // makes the next wave start at 30.
            if (waveDataIndex == currentFruitWaveData.Length - 1)
            {
                isNextWave = true;
                currentWaveTime += currentFruitWaveData[waveDataIndex].WaveDuration;
            }
            waveDataIndex += 1;
        }
    }

}

/*
 * Keeps one persistent manager that picks a random run of maps and loads them one after another.
 * Start keeps the listed scene objects across loads, builds the Maps stack, then pops and loads
 * the first map at the end of the frame. Each later scene load whose name fails the Elevator
 * prefix check raises CurrentFloor, and that fires OnElevatorFloorChange. Loading the UI or
 * Loading scene destroys the manager and its objects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ElevatorLevelManager : MonoBehaviour
{
    public static event Action<int> OnElevatorFloorChange;

    protected static ElevatorLevelManager m_Instance;
	
    [HideInInspector]
    [SerializeField]
    public GameObject[] MainElevatorSceneGameObjects;
    
    public static ElevatorLevelManager Instance
	{
		get { return m_Instance; }
	}

    public Stack<GameMapModel> Maps { get; set; }
    
    public GameMapModel CurrentMap { get; protected set; }

    public bool CurrentStartAttack 
	{ get { return CurrentMap.StartAttack; } }

    public void Awake()
    {
        if (m_Instance == null)
        {
			m_Instance = this;
        }
        else if (m_Instance != this)
        {
            // A second copy removes its whole GameObject, not only this component.
            Destroy(gameObject);
        }
    }
    
    public void Start()
    {
		int i = MainElevatorSceneGameObjects.Length;
		while (i-- > 0)
		{
			DontDestroyOnLoad(MainElevatorSceneGameObjects[i]);
		}
		
		DontDestroyOnLoad(gameObject);
        InitMapData();

        //这里延迟初始第一个地图，是因为有些对象是需要Awake后才会初始化完成的，
        //如果初始化地图数据后立切换地图会可能造成对象无法初始化
        StartCoroutine("Coroutine");
    }

    private IEnumerator Coroutine() 
    {
        yield return new WaitForEndOfFrame();
        StartNextGameMap();
    }

    public int[] levelLength;//卡关长度
    protected int currentFloor;
    public int CurrentFloor
    {
        get
        {
            return currentFloor;
        }
        protected set
        {
            // The event fires only when the value really changes.
            if (currentFloor != value)
            {
                currentFloor = value;
                if (OnElevatorFloorChange != null)
                {
                    OnElevatorFloorChange(currentFloor);
                }
            }
        }
    }
    
    public bool StartNextGameMap()
    {
        if (Maps.Count > 0)
        {
			CurrentMap = Maps.Pop();
            LoadMapAsync(CurrentMap);
            return true;
        }
        // Returns false once every picked map has been used.
        return false;
    }

    protected static void LoadMapAsync(GameMapModel gameMapModel)
    {
        Application.backgroundLoadingPriority = ThreadPriority.Low;
        // This starts an async load, and OnLevelWasLoaded reacts once it finishes.
        Application.LoadLevelAsync(gameMapModel.Scene);
    }
    
    public void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName.Equals("UI") || Application.loadedLevelName.Equals("Loading"))
        {
            int i = MainElevatorSceneGameObjects.Length;
            while (i-- > 0)
            {
                Destroy(MainElevatorSceneGameObjects[i]);
            }

            Destroy(gameObject);
            
            return;
        }
        if (!Application.loadedLevelName.FastStartsWith("Elevator"))
        {
            CurrentFloor++;
        }
    }

    protected void InitMapData()
    {
        var chapterMaps = new List<GameMapModel>[GameMapDataBase.Instance.elevatorMaps.Values.Count];
		GameMapDataBase.Instance.elevatorMaps.Values.CopyTo(chapterMaps, 0);
		List<GameMapModel> pickedMaps = new List<GameMapModel>();
        // Walks the chapters from last to first and keeps only maps with UnLockIndex of at least
        // 10.
        for (int i = chapterMaps.Length; i > 0; i--) 
		{
			List<GameMapModel> eligibleMaps = chapterMaps[i-1].FindAll(x => x.UnLockIndex >= 10);
			if (eligibleMaps.Count <= 0)
			{
				continue;
			}
			int chapterValue = eligibleMaps[0].ChapterValue;
			// levelLength[chapterValue - 1] caps the picks for a chapter, so a chapter without an
			// entry is skipped.
			if (levelLength.Length < chapterValue)
            {
                continue;
            }
			UnityEngine.Random.seed = DateTime.Now.Millisecond;
			// Each pick removes the map it chose, so maps are drawn without repeats. For example,
			// 5 eligible maps with a cap of 3 yield 3 different maps.
			for (int j = eligibleMaps.Count - 1, counter = 0; j >= 0 && counter < levelLength[chapterValue - 1]; j--, counter++) 
			{
				// The upper bound is exclusive, so j + 1 lets any remaining map be picked.
				int index = UnityEngine.Random.Range(0, j + 1);
				pickedMaps.Add(eligibleMaps[index]);
				eligibleMaps.RemoveAt(index);
			}
		}
		pickedMaps.Sort((x, y) => y.ChapterValue - x.ChapterValue);
		// The list is sorted by descending chapter and the Stack pushes it in order, so the lowest
		// chapter is popped first. For example, chapters [3,2,1] pop as 1, 2, 3.
		Maps = new Stack<GameMapModel>(pickedMaps);
	}
}

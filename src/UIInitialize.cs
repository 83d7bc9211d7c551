/*
 * PlayMaker actions for UI setup: showing UI roots hidden, setting the language, building map
 * screens from chapter data and updating each map button. InitMaps subclasses clone chapter and
 * level templates per mode. They write mode, chapter, level, branch and scene into each level's
 * FSM_Level variables. The MapState actions read chapter, level and branch back from their FSM to
 * find the map model, then set the button's lock, icon, name and stars.
 */
using System;
using System.Collections.Generic;
using HutongGames.Extensions;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// 初始化UI的FSM状态
/// </summary>
[ActionCategory("UI")]
public class InitializeUI : FsmStateAction
{
	public UIType uiType;

	[RequiredField, CompoundArray("UIs", "UI GameObject", "Store UI GameObject")]
	public GameObject[] UIs;

	/// <summary>
	/// 将生成的UI存放到此处
	/// </summary>
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmGameObject[] storeUIs;

	public override void OnEnter()
	{
		// UIs and storeUIs are parallel arrays, so storeUIs needs at least as many entries as UIs.
		for (int i = 0; i < UIs.Length; i++)
		{
			GameObject go = UIs[i];
			storeUIs[i].Value = go;

			var fsm = go.GetGameObjectFsm("UI_FSM_Host");
			// Tells each UI's host FSM which UI type it serves.
			fsm.FsmVariables.GetFsmInt("UIType").Value = (int)uiType;

			// Alpha is zeroed before activation, so each panel starts invisible.
			go.GetComponent<UIPanel>().alpha = 0;
			go.SetActive(true);
		}

		Finish();
	}
}

/// <summary>
/// 本地化选择
/// </summary>
[ActionCategory("UI")]
public class LocalizationSelection : FsmStateAction
{
	public override void OnEnter()
	{
		// The FSM state's name is used as the language key.
		Localization.language = State.Name;
		AboutButtonController.ChangeAboutBtn();
		Finish();
	}
}

/// <summary>
/// 更新地图状态的抽象类
/// </summary>
[ActionCategory("UI/MapState")]
public abstract class AbstractMapState : FsmStateAction
{
	/// <summary>
	/// 游戏评分
	/// </summary>
	public GameObject goStars;

	/// <summary>
	/// 锁定后隐藏的部分
	/// </summary>
	[RequiredField]
	public GameObject goLocked;

	/// <summary>
	/// 地图图标
	/// </summary>
	[RequiredField]
	public UISprite spLevel;

	/// <summary>
	/// 地图名称
	/// </summary>
	[RequiredField]
	public UILocalize lclName;

	public Color colorLocked;
	public Color colorUnlock;

	protected GameMapModel MapModel;

	private bool unlock;

	/// <summary>
	/// 游戏模式
	/// </summary>
	protected abstract MapMode Mode { get; }
	/// <summary>
	/// Setting Unlock updates the tint, the locked overlay, the stars and the FSM bool unlock
	/// together.
	/// </summary>
	protected bool Unlock
	{
		set
		{
			unlock = value;
			Owner.GetComponent<UISprite>().color = value ? colorUnlock : colorLocked;
			goLocked.SetActive(!value);
			if (goStars) goStars.SetActive(value);
			Fsm.Variables.GetFsmBool("unlock").Value = value;
		}
		get { return unlock; }
	}

	protected int Stars
	{
		set
		{
			// Sends the event Stars/N to the stars object; for example, 3 sends Stars/3.
			if (goStars) Fsm.SendEventToFsmOnGameObject(goStars, "FSM_Stars", string.Format("Stars/{0}", value));
		}
	}

	private void init()
	{
		try
		{
			Dictionary<string, List<GameMapModel>> maps = null;
			// Mode picks the data set, and chapter, level and branch come from this FSM's
			// variables.
			switch (Mode)
			{
				case MapMode.Chapter:
					maps = GameMapDataBase.Instance.chapterMaps;
					break;
				case MapMode.Fruit:
					maps = GameMapDataBase.Instance.fruitChapterMaps;
					break;
				case MapMode.Infinity:
					maps = GameMapDataBase.Instance.infinityChapterMaps;
					break;
			}
			MapModel = maps.GetMap(Fsm.Variables.GetFsmInt("chapter").Value,
				Fsm.Variables.GetFsmInt("level").Value,
				Fsm.Variables.GetFsmInt("branch").Value);
		}
		catch (System.Exception e)
		{
			// A failed lookup deactivates this map object and logs the message.
			Fsm.GameObject.SetActive(false);
			DEBUG.LogError(e.Message);
		}
	}

	public override void OnEnter()
	{
		init();
		lclName.key = MapModel.ID;
		lclName.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		if (!string.IsNullOrEmpty(MapModel.Icon))
		{
			spLevel.spriteName = MapModel.Icon;
			spLevel.MakePixelPerfect();
		}

		// Passes the player's map value for this map to the stars FSM.
		Stars = MapModel.PlayerMap.MapValue;
	}
}

/// <summary>
/// 更新无限地图(投食模式)状态
/// </summary>
public class FruitMapState : AbstractMapState
{
	/// <summary>
	/// 选择标示
	/// </summary>
	public UISprite spSelected;

	protected override MapMode Mode
	{
		get { return MapMode.Fruit; }
	}

	public override void OnEnter()
	{
		base.OnEnter();

		Unlock = GameManager.FruitModeUnlocked;
		// The selected-mark sprite is the map icon name with a -1 suffix.
		spSelected.spriteName = string.Format("{0}-1", MapModel.Icon);
		spSelected.MakePixelPerfect();

		Finish();
	}
}

/// <summary>
/// 更新无限地图状态
/// </summary>
public class InfinityMapState : AbstractMapState
{
	/// <summary>
	/// 选择标示
	/// </summary>
	public UISprite spSelected;

	protected override MapMode Mode
	{
		get { return MapMode.Infinity; }
	}

	public override void OnEnter()
	{
		base.OnEnter();

		Unlock = GameManager.InfinityModeUnlocked;
		spSelected.spriteName = string.Format("{0}-1", MapModel.Icon);
		spSelected.MakePixelPerfect();

		Finish();
	}
}


/// <summary>
/// 构造投食关卡
/// </summary>
public class InitFruitMaps : InitMaps
{
	public Transform[] anchors;

	protected override Dictionary<string, List<GameMapModel>> maps
	{
		get { return GameMapDataBase.Instance.fruitChapterMaps; }
	}

	protected override int mode
	{
		get { return FSM_Enum.GameMode.Fruit; }
	}

	protected override Vector3 reposition(GameMapModel level)
	{
		// Fruit mode keeps one anchor set per chapter; chapter 2, level 3 uses the child a3 of
		// anchors[1].
		return anchors[level.ChapterValue - 1].FindChild(string.Format("a{0}", level.UnLockIndex)).localPosition;
	}
}

/// <summary>
/// 构造无限关卡
/// </summary>
public class InitInfinityMaps : InitMaps
{
	public Transform[] anchors;

	protected override Dictionary<string, List<GameMapModel>> maps
	{
		get { return GameMapDataBase.Instance.infinityChapterMaps; }
	}

	protected override int mode
	{
		get { return FSM_Enum.GameMode.Infinity; }
	}

	protected override Vector3 reposition(GameMapModel level)
	{
		// Same per-chapter anchor lookup as fruit mode.
		return anchors[level.ChapterValue - 1].FindChild(string.Format("a{0}", level.UnLockIndex)).localPosition;
	}
}

/// <summary>
/// 构造地图抽象类
/// </summary>
[ActionCategory("UI/MapState")]
public abstract class InitMaps : FsmStateAction
{
	/// <summary>
	/// 游戏模式
	/// </summary>
	[UIHint(UIHint.Variable)]
	public FsmInt gameMode;

	[UIHint(UIHint.Variable)]
	public FsmInt gameChapter;

	[UIHint(UIHint.Variable)]
	public FsmInt gameLevel;

	[UIHint(UIHint.Variable)]
	public FsmInt gameBranch;

	public ItemsSlider mapSlider;
	public UIGrid mapGrid;

	/// <summary>
	/// 地图模版
	/// </summary>
	public Transform templateChapter;

	/// <summary>
	/// 关卡模版
	/// </summary>
	public Transform templateLevel;

	/// <summary>
	/// 获取地图数据集
	/// </summary>
	protected abstract Dictionary<string, List<GameMapModel>> maps { get; }

	/// <summary>
	/// 返回当前状态
	/// </summary>
	protected abstract int mode { get; }

	/// <summary>
	/// 根据当前Level重新排列坐标
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	protected abstract Vector3 reposition(GameMapModel level);

	public override void Awake()
	{
		if (!Application.isPlaying) return;
		// Templates are hidden so that only their clones show.
		templateChapter.gameObject.SetActive(false);
		templateLevel.gameObject.SetActive(false);
	}

	public override void OnEnter()
	{
		if (!Application.isPlaying) return;
		buildMaps();
		Finish();
	}

	/// <summary>
	/// 构造章节关卡
	/// </summary>
	private void buildMaps()
	{
		foreach (KeyValuePair<string, List<GameMapModel>> chapter in maps)
		{
			buildLevel(chapter);
		}
		mapGrid.Reposition();

		// The slider opens on the chapter in gameChapter, made zero-based, when gameMode matches
		// this mode; otherwise it opens on the first chapter.
		mapSlider.Show(gameMode.Value == mode ? gameChapter.Value - 1 : 0, maps.Count);
	}

	/// <summary>
	/// 构造每章关卡
	/// </summary>
	/// <param name="chapter"></param>
	protected void buildLevel(KeyValuePair<string, List<GameMapModel>> chapter)
	{
		int chapterValue = chapter.Key.ToChapterValue();
		// Each clone copies the template's parent and local transform.
		Transform tfContent = UnityEngine.Object.Instantiate(templateChapter) as Transform;
		tfContent.name = chapterValue.ToString();
		tfContent.parent = templateChapter.parent;
		tfContent.localPosition = templateChapter.localPosition;
		tfContent.localRotation = templateChapter.localRotation;
		tfContent.localScale = templateChapter.localScale;
		foreach (GameMapModel level in chapter.Value)
		{
			// Levels whose UnLockIndex falls outside 1 to the chapter's count are skipped; for
			// example, 6 in a five-level chapter.
			if (level.UnLockIndex < 1 || level.UnLockIndex > chapter.Value.Count) continue;
			Transform tfLevel = UnityEngine.Object.Instantiate(templateLevel) as Transform;
			// Level objects are named UnLockIndex.Branch, for example 3.1.
			tfLevel.name = string.Format("{0}.{1}", level.UnLockIndex, level.Branch);
			tfLevel.parent = tfContent;
			tfLevel.localPosition = reposition(level);
			tfLevel.localRotation = templateLevel.localRotation;
			tfLevel.localScale = templateLevel.localScale;

			// These variables are what the level's map state later reads to find its map model.
			PlayMakerFSM fsmLevel = tfLevel.gameObject.GetGameObjectFsm("FSM_Level");
			fsmLevel.FsmVariables.GetFsmInt("mode").Value = mode;
			fsmLevel.FsmVariables.GetFsmInt("chapter").Value = chapterValue;
			fsmLevel.FsmVariables.GetFsmInt("level").Value = level.UnLockIndex;
			fsmLevel.FsmVariables.GetFsmInt("branch").Value = level.Branch;
			fsmLevel.FsmVariables.GetFsmString("scene").Value = level.Scene;
			tfLevel.gameObject.SetActive(true);
		}
		tfContent.gameObject.SetActive(true);
		// Only story chapters get UIMapChapter initialization.
		if (mode == FSM_Enum.GameMode.Story)
			tfContent.GetComponent<UIMapChapter>().Initialize(chapterValue);
	}
}

/// <summary>
/// 构造关卡
/// </summary>
public class InitStoryMaps : InitMaps
{
	public Transform anchors;

	protected override Dictionary<string, List<GameMapModel>> maps
	{
		get { return GameMapDataBase.Instance.chapterMaps; }
	}

	protected override int mode
	{
		get { return FSM_Enum.GameMode.Story; }
	}

	protected override Vector3 reposition(GameMapModel level)
	{
		// Story mode uses one anchor set shared by all chapters.
		return anchors.FindChild(string.Format("a{0}", level.UnLockIndex)).localPosition;
	}
}

/// <summary>
/// 更新关卡状态
/// </summary>
public class StoryMapState : AbstractMapState
{
	protected override MapMode Mode
	{
		get { return MapMode.Chapter; }
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Story maps take their lock state from the map model rather than from a mode flag.
		Unlock = MapModel.Unlock;

		Finish();
	}
}

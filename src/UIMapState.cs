/*
 * Singleton map screen that shows the selected level's missions, reward and recommended gun.
 * Selected chooses the story, fruit or infinity map set by mode and stores the matching map as
 * current. It then starts refresh, which waits a frame before fading the play button, relabeling
 * and swapping the 3D gun model kept in a global FSM variable. UnlockLevelOfChapter and
 * CheckStoryChapter work out which level or chapter to preselect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

public class UIMapState : MonoBehaviour
{
    public static UIMapState Instance { get; private set; }
    void Awake()
    {
        // A second instance removes only this component, not its GameObject, and the first one
        // stays as Instance.
        if (!Instance) Instance = this;
        else { Destroy(this); return; }
    }

    public UILabel lbMissionMain;
    public UILabel lbMission1;
    public UILabel lbMission2;
    public GameObject goReward;
    public UILabel lbReward;
    public UILabel lbRecommendGun;
    public GameObject goModel;
    public GameObject btnGoOn;

    public static int UIModelLayer { get { return LayerMask.NameToLayer("UIModel"); } }
    GameObject RecommendGunModel
    {
        get { return FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/RecommendGun").Value; }
        set { FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/RecommendGun").Value = value; }
    }

    public void Selected(int mode, int chapter, int level, int branch, bool unlock)
    {
        Dictionary<string, List<GameMapModel>> maps = null;
        // Mode must be Story, Fruit or Infinity; any other value leaves maps null.
        if (mode == FSM_Enum.GameMode.Story) maps = GameMapDataBase.Instance.chapterMaps;
        else if (mode == FSM_Enum.GameMode.Fruit) maps = GameMapDataBase.Instance.fruitChapterMaps;
        else if (mode == FSM_Enum.GameMode.Infinity) maps = GameMapDataBase.Instance.infinityChapterMaps;
        GameManager.CurrentPlayingGameMap = maps.GetMap(chapter, level, branch);
        StartCoroutine(refresh(unlock));
    }

    IEnumerator refresh(bool unlock)
    {
        // Defers the update by one frame.
        yield return 0;
        btnGoOn._TweenAlpha(unlock && GameManager.CurrentPlayingGameMap.ChapterIsUnlock, 0);

        OnLocalize();

        goReward.SetActive(GameManager.CurrentPlayingGameMap.Infinity == MapMode.Chapter);
        lbReward.text = GameManager.CurrentPlayingGameMap.Reward.ToString("N0");

        // The old model is destroyed before the new one is loaded from Resources by gun ID. If no
        // prefab exists, the global variable becomes null, but the name label below is still
        // updated.
        DestroyImmediate(RecommendGunModel);
        string gunID = GameManager.CurrentPlayingGameMap.RecommendGun;
        GameObject model = Resources.Load<GameObject>(string.Format("Weapons/_Models/{0}", gunID));
        RecommendGunModel = model ? model.Instantiate() : null;
        if (RecommendGunModel != null)
        {
            RecommendGunModel.transform.parent = goModel.transform;
            RecommendGunModel.transform.Rotate(0f, -90f, 0f);
            RecommendGunModel.transform.localScale = Vector3.one * ItemsDataBase.Instance.GetGunByID(gunID).Scale;
            RecommendGunModel.transform.localPosition = Vector3.zero;
            vp_Layer.Set(RecommendGunModel, UIModelLayer, true);
        }
        lbRecommendGun.text = ItemsDataBase.Instance.GetGunByID(GameManager.CurrentPlayingGameMap.RecommendGun).LocalizedName;
    }

    public int UnlockLevelOfChapter(int chapter)
    {
        int max = 0;
        // Finds the highest UnLockIndex among the chapter's story maps.
        GameMapDataBase.Instance.chapterMaps[chapter.ToChapterString()].ForEach(map =>
        {
            if (max < map.UnLockIndex) { max = map.UnLockIndex; }
        });

        int unlocked = GameManager.ChapterUnlockIndex[chapter.ToChapterString()].CurrentUnlockIndex;
        // Returns the level after the last unlocked one, capped at the chapter's highest level;
        // with max 10, unlocked 4 gives 5 and unlocked 10 gives 10.
        if (unlocked < max)
        {
            return unlocked + 1;
        }
        else
        {
            return max;
        }
    }

    public int BranchOfUnlockLevel(int chapter, int level)
    {
        return 0;
    }

    public void CheckStoryChapter()
    {
        if (CACHE.DoCache(CACHE_ENUM.CheckStoryChapter))
        {
            int selected = GameManager.ChapterUnlocked;
            int extra = 0;
            try
            {
                // Any exception from the finish check is swallowed, leaving extra at 0.
                if (GameManager.IsChapterFinished(selected)) extra = 1;
            }
            catch { }
            // Selects the next chapter once the highest unlocked one is finished, clamped from 1
            // to the number of story chapters. This runs only when CACHE.DoCache returns true, and
            // UIMapChapter.Unlock undoes that entry after a purchase.
            FSMs.GameChapter.Value = Mathf.Clamp(selected + extra, 1, GameMapDataBase.Instance.chapterMaps.Count);
        }
    }

    void OnLocalize()
    {
        if (GameManager.CurrentPlayingGameMap != null)
        {
            lbMissionMain.text = Localization.Get(GameManager.CurrentPlayingGameMap.Infinity == MapMode.Chapter ? "MainMission" : "SpecialMission");
            lbMission1.text = GameManager.CurrentPlayingGameMap.LocalizedMission1Description;
            lbMission2.text = GameManager.CurrentPlayingGameMap.LocalizedMission2Description;
        }
    }
}

/*
 * Shows one map chapter's lock state and unlock cost, and buys the unlock. Initialize stores the
 * chapter index and calls Refresh. Refresh hides the condition widgets, picks a condition key or a
 * price and star readout for the chapter, and shows BG only while the chapter is locked. Unlock
 * charges the Infos price through SpecialPurchase; on success it raises ChapterUnlocked and
 * refreshes the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMapChapter : MonoBehaviour
{
    public class Info
    {
        public int Price;
        public int Stars;
    }
    /// <summary>
    /// Price and star target exist only for chapters 4 to 8, and both Refresh and Unlock look up
    /// this table by chapter number.
    /// </summary>
    public static Dictionary<int, Info> Infos = new Dictionary<int, Info>
    {
        {
            4,
            new Info { Price = 10, Stars = 68 }
        },
        {
            5,
            new Info { Price = 10, Stars = 85 }
        },
        {
            6,
            new Info { Price = 10, Stars = 100 }
        },
        {
            7,
            new Info { Price = 10, Stars = 123 }
        },
        {
            8,
            new Info { Price = 10, Stars = 144 }
        }
    };

    public GameObject BG;
    public GameObject goCondition;
    public UILocalize lzCondition;
    public UILabel lbPrice;
    public UILabel lbStars;

    int chapterIdx;

    public void Initialize(int _chapterIdx)
    {
        chapterIdx = _chapterIdx;
        Refresh();
    }

    void Refresh()
    {
        goCondition.SetActive(false);
        lzCondition.gameObject.SetActive(false);

        // True while the chapter is still locked, i.e. above the highest unlocked chapter; it
        // drives the condition text and the background.
        bool locked = GameManager.ChapterUnlocked < chapterIdx;

        // Chapter 1 always reads unlocked. Chapters 2 and 3 show a per-chapter key while locked,
        // so chapter 3 gives lb-chapter-condition-3. Any chapter outside 1 to 8 leaves both
        // condition widgets hidden.
        switch(chapterIdx)
        {
            case 1:
                SetLzConditionText("lb-Unlocked");
                break;
            case 2:
            case 3:
                {
                    SetLzConditionText(locked ?
                        string.Format("lb-chapter-condition-{0}", chapterIdx) : "lb-Unlocked");
                }
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
                {
                    lbPrice.text = Infos[chapterIdx].Price.ToString("N0");
                    // Shows the player's total stars against the chapter target, e.g. 70/85 for
                    // chapter 5.
                    lbStars.text = string.Format("{0}/{1}", GameMapDataBase.Instance.Stars, Infos[chapterIdx].Stars);
                    if (locked)
                    {
                        goCondition.SetActive(true);
                    }
                    else
                    {
                        SetLzConditionText("lb-Unlocked");
                    }
                }
                break;
        }

        BG.SetActive(locked);
    }

    void SetLzConditionText(string key)
    {
        lzCondition.key = key;
        // Setting the key does not change the text by itself, so the label is asked to relocalize
        // now; DontRequireReceiver means no error is raised if nothing handles the message.
        lzCondition.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
        lzCondition.gameObject.SetActive(true);
    }

    public void Unlock()
    {
        // Only the chapter right after the highest unlocked one qualifies; with ChapterUnlocked at
        // 4, chapter 5 also needs chapter 4 finished.
        if (GameManager.IsChapterFinished(chapterIdx - 1) && chapterIdx == GameManager.ChapterUnlocked + 1)
        {
            if (Infos.ContainsKey(chapterIdx))
            {
                GameManager.SpecialPurchase(Infos[chapterIdx].Price, result =>
                {
                    if (result)
                    {
                        GameManager.ChapterUnlocked = chapterIdx;
                        // Undoing this cache entry lets a later CheckStoryChapter recompute which
                        // chapter to select.
                        CACHE.UndoCache(CACHE_ENUM.CheckStoryChapter);
                        Refresh();
                        UIMapState.Instance.btnGoOn._TweenAlpha(GameManager.CurrentPlayingGameMap.Unlock && GameManager.CurrentPlayingGameMap.ChapterIsUnlock, 0.25f);
                        UIPopup.ShowMessage(Localization.Format("msg-chapter-unlocked", chapterIdx));
                    }
                });
            }
        }
        else
        {
            UIPopup.ShowMessage("msg-chapter-can-not-unlock");
        }
    }
}

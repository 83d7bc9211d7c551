/// <summary>
/// Tracks how far a chapter is unlocked, loading the saved index from the "UserDocument" group when
/// constructed. The setter only ever raises the index and saves it, so lower values are ignored.
/// After every assignment, an index of 8 or more unlocks fruit mode for chapter value 1 and
/// infinity mode for chapter value 2, even when the assigned value was not higher.
/// </summary>
public class ChapterUnlockIndexModel
{
    string chapter;
    int currentUnlockIndex;

    public ChapterUnlockIndexModel(string chapter)
    {
        this.chapter = chapter;
        currentUnlockIndex = xDataPrefs.Get("UserDocument", "ChapterUnlockIndex:" + this.chapter, 0);
    }

    public string Chapter
    {
        get
        {
            return chapter;
        }
        set
        {
            chapter = value;
        }
    }

    public int CurrentUnlockIndex
    {
        get
        {
            return currentUnlockIndex;
        }
        set
        {
            if (value > currentUnlockIndex)
            {
                currentUnlockIndex = value;
                xDataPrefs.Set("UserDocument", "ChapterUnlockIndex:" + Chapter, currentUnlockIndex);
            }

            if (currentUnlockIndex >= 8 && GameMapModelExtension.ToChapterValue(chapter) == 1)
            {
                GameManager.FruitModeUnlocked = true;
            }

            if (currentUnlockIndex >= 8 && GameMapModelExtension.ToChapterValue(chapter) == 2)
            {
                GameManager.InfinityModeUnlocked = true;
            }
        }
    }
}

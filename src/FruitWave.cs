/// <summary>
/// Plain record naming one wave by chapter, level and branch, together with its monster, grade and
/// segment count. Each value is a private field behind a get/set property, and unlike the ally
/// records it carries no Serializable attribute.
/// </summary>
public class FruitWave
{
    int chapterID;
    int levelID;
    int branchID;
    int monsterID;
    int gradeID;
    int segmentCount;

    public int ChapterID {
        get { return chapterID; }
        set { chapterID = value; }
    }

    public int LevelID {
        get { return levelID; }
        set { levelID = value; }
    }

    public int BranchID {
        get { return branchID; }
        set { branchID = value; }
    }

    public int MonsterID {
        get { return monsterID; }
        set { monsterID = value; }
    }

    public int GradeID {
        get { return gradeID; }
        set { gradeID = value; }
    }

    public int SegmentCount {
        get { return segmentCount; }
        set { segmentCount = value; }
    }
}

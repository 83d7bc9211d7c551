using System.Collections.Generic;

/// <summary>
/// The maps of FPS03.db, read once and grouped by chapter ("Chapter1", ...) in table order. The
/// player's progress stays in the models (PlayerMap and ChapterUnlockIndexModel, "UserDocument").
/// </summary>
public class GameMapDataBase
{
    private static GameMapDataBase instance = null;

    public static GameMapDataBase Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameMapDataBase();
            }

            return instance;
        }
    }

    /// <summary>
    /// Story maps (MapMode.Chapter).
    /// </summary>
    public Dictionary<string, List<GameMapModel>> chapterMaps = new Dictionary<string, List<GameMapModel>>();

    public Dictionary<string, List<GameMapModel>> fruitChapterMaps = new Dictionary<string, List<GameMapModel>>();

    public Dictionary<string, List<GameMapModel>> infinityChapterMaps = new Dictionary<string, List<GameMapModel>>();

    /// <summary>
    /// The maps played endlessly (LevelMode.Infinity), which the elevator draws its floors from.
    /// </summary>
    public Dictionary<string, List<GameMapModel>> elevatorMaps = new Dictionary<string, List<GameMapModel>>();

    /// <summary>
    /// One entry for every chapter any map names.
    /// </summary>
    public Dictionary<string, ChapterUnlockIndexModel> ChapterUnlockIndex { get; private set; }

    public GameMapDataBase()
    {
        ChapterUnlockIndex = new Dictionary<string, ChapterUnlockIndexModel>();

        GameMapModel[] maps = DatabaseManager.QuerySelectMany<GameMapModel>("select * from Maps order by rowid") ?? new GameMapModel[0];
        foreach (GameMapModel map in maps)
        {
            switch (map.Infinity)
            {
                case MapMode.Chapter:
                    Add(chapterMaps, map);
                    break;
                case MapMode.Fruit:
                    Add(fruitChapterMaps, map);
                    break;
                case MapMode.Infinity:
                    Add(infinityChapterMaps, map);
                    break;
            }
            if (map.LevelMode == LevelMode.Infinity)
            {
                Add(elevatorMaps, map);
            }
            if (!ChapterUnlockIndex.ContainsKey(map.Chapter))
            {
                ChapterUnlockIndex.Add(map.Chapter, new ChapterUnlockIndexModel(map.Chapter));
            }
        }
    }

    private static void Add(Dictionary<string, List<GameMapModel>> maps, GameMapModel map)
    {
        List<GameMapModel> chapter;
        if (!maps.TryGetValue(map.Chapter, out chapter))
        {
            chapter = new List<GameMapModel>();
            maps.Add(map.Chapter, chapter);
        }
        chapter.Add(map);
    }

    /// <summary>
    /// The stars won on the story maps, up to 3 a map.
    /// </summary>
    public int Stars
    {
        get
        {
            int stars = 0;
            foreach (List<GameMapModel> chapter in chapterMaps.Values)
            {
                foreach (GameMapModel map in chapter)
                {
                    stars += map.PlayerMap.MapValue;
                }
            }

            return stars;
        }
    }
}

public static class GameMapDataBaseExtension
{
    /// <summary>
    /// The map at chapter/level/branch, or null; a chapter that is not there throws.
    /// </summary>
    public static GameMapModel GetMap(this Dictionary<string, List<GameMapModel>> maps, int chapter, int level, int branch)
    {
        return maps[chapter.ToChapterString()].Find(map => map.UnLockIndex == level && map.Branch == branch);
    }
}

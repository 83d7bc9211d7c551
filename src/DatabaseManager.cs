/*
 * Runs SQL against a SQLite database file and turns result rows into objects by reflection. A
 * lazily created singleton owns the one SqliteDatabase, and every static query helper goes through
 * it. QuerySelectMany and QuerySelectOne create a T per row and copy each column into the writable
 * public property of the same name, converting enum properties from numbers or names. The
 * table-specific helpers build SELECT text with string.Format. They escape single quotes in value
 * arguments and insert table names as given.
 */
using System;
using System.Reflection;
using System.Data;

 public class DatabaseManager
{
    private SqliteDatabase db;

    public DatabaseManager()
    {
        db = new SqliteDatabase("FPS03.db", false);
    }

    /// <summary>
    /// Created on first access to Instance, which is when the database is opened.
    /// </summary>
    private static DatabaseManager instance = null;

    public static DatabaseManager Instance {

        get
        {
            if (instance == null)
            {
                instance = new DatabaseManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example, it's
    /// becomes it''s. Null is returned unchanged.
    /// </summary>
    private static string EscapeValue(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Returns null, not an empty array, when the query yields no rows, so callers have to check
    /// for null.
    /// </summary>
    public static T[] QuerySelectMany<T>(string sql) where T : new()
    {
        T[] values = null;
        DataTable result = Instance.db.ExecuteQuery(sql);

        int rowCount = result.Rows.Count;//行
        if (rowCount > 0)
        {
            values = new T[rowCount];

            int columnCount = result.Columns.Count;//列

            for (int i = 0; i < result.Rows.Count; i++)
            {
                T t = new T();
                for (int j = 0; j < columnCount; j++)
                {
                    // Case-sensitive lookup of a public instance property named exactly like the
                    // column. A column with no such property, or with a read-only one, is skipped
                    // without error.
                    PropertyInfo pi = t.GetType().GetProperty(result.Columns[j]);
                    if (pi != null && pi.CanWrite)
                    {
                        // For enum properties, the cell's text is parsed as an integer first and
                        // otherwise as a member name. For example, "2" gives the member with value
                        // 2. Text that is neither a number nor a member name makes Enum.Parse
                        // throw.
                        if (typeof(Enum).IsAssignableFrom(pi.PropertyType))
                        {
                            // parsing float 0.0 to enum value
                            string strEnumValue = result.Rows[i][result.Columns[j]].ToString();
                            int intEnumValue = 0;

                            if (int.TryParse(strEnumValue, out intEnumValue))
                            {
                                object enumValue = Enum.ToObject(pi.PropertyType, intEnumValue);
                                pi.SetValue(t, enumValue, null);
                            }
                            else
                            {
                                pi.SetValue(t, Enum.Parse(pi.PropertyType, strEnumValue), null);
                            }
                        }
                        else
                        {
                            // Other properties get the cell object as it is, so its type has to
                            // fit the property type or SetValue throws.
                            pi.SetValue(t, result.Rows[i][result.Columns[j]], null);
                        }
                    }
                }
                values[i] = t;
            }
        }

        return values;
    }

    /// <summary>
    /// Maps only the first row, and returns default(T) (null for classes) when there are no rows.
    /// Unlike QuerySelectMany it uses Enum.Parse alone for enums, which accepts both member names
    /// and digit strings such as "2".
    /// </summary>
    public static T QuerySelectOne<T>(string sql) where T : new()
    {
        DataTable result = Instance.db.ExecuteQuery(sql);

        if (result.Rows.Count > 0)
        {
            int columnCount = result.Columns.Count;//列
            T t = new T();
            for (int j = 0; j < columnCount; j++)
            {
                PropertyInfo pi = t.GetType().GetProperty(result.Columns[j]);
                if (pi != null && pi.CanWrite)
                {
                    if (typeof(Enum).IsAssignableFrom(pi.PropertyType))
                    {
                        pi.SetValue(t, Enum.Parse(pi.PropertyType, result.Rows[0][result.Columns[j]].ToString()), null);
                    }
                    else
                    {
                        pi.SetValue(t, result.Rows[0][result.Columns[j]], null);
                    }
                }
            }
            return t;
        }

        return default(T);
    }


    public static T GetByIdAndTable<T>(string id,string table) where T : new()
    {
        // For example, id 5 and table Skills give: select * from Skills a where id = '5'; so the
        // id is compared as a quoted text literal.
        string sql = string.Format("select * from {0} a where id = '{1}';", table, EscapeValue(id));
        return QuerySelectOne<T>(sql);
    }

    /// <summary>
    /// 按章节的所有宝石
    /// </summary>
    /// <param name="chapterID"></param>
    /// <param name="levelID"></param>
    /// <param name="table"></param>
    /// <returns></returns>
    public static T[] GetManyByTable<T>(string  chapterID, string  levelID, string  branchID, string table) where T : new()
    {
        // All three ids are escaped and quoted, and rows are sorted by WaveID. The table name is
        // inserted as given, so it has to be a valid identifier.
        string sql = string.Format("select * from {0} a where ChapterID = '{1}' and LevelID = '{2}' and BranchID = '{3}' order by WaveID", table, EscapeValue(chapterID), EscapeValue(levelID), EscapeValue(branchID));
        return QuerySelectMany<T>(sql);
    }

    /// <summary>
    /// 按顺序获取怪物下落的波段
    /// </summary>
    /// <param name="chapterID"></param>
    /// <param name="levelID"></param>
    /// <param name="branchID"></param>
    /// <param name="table"></param>
    /// <returns></returns>
    public static T[] GetWaveByTable<T>(string chapterID, string levelID, string branchID, string table) where T : new()
    {
        // Same filter as GetManyByTable's chapter overload, but sorted by GradeID instead of
        // WaveID.
        string sql = string.Format("SELECT * FROM {0} WHERE ChapterID = '{1}' AND LevelID = '{2}' AND BranchID = '{3}' ORDER BY GradeID", table, EscapeValue(chapterID), EscapeValue(levelID), EscapeValue(branchID));
        return QuerySelectMany<T>(sql);
    }


    public static T[] GetManyBetweenTable<T>(string tableA, string tableB, string tableC) where T : new()
    {
        // Joins each row of tableA to tableB on A.GradeID = B.ID and to tableC on A.Type = C.ID.
        // Rows of A without a match are kept, with empty joined columns. Sorted by GradeID,
        // SegmentID and PositionY, which, like Type, are property names on FruitData.
        string sql = string.Format("SELECT * FROM {0} A LEFT JOIN {1} B ON A.GradeID = B.ID LEFT JOIN {2} C ON A.Type = C.ID ORDER BY GradeID, SegmentID, PositionY", tableA, tableB, tableC);
        return QuerySelectMany<T>(sql);
    }

    public static T[] GetManyByTable<T>(string sceneID, string table) where T : new()
    {
        // Selects every row whose SceneID equals the text of sceneID, with no ORDER BY.
        string sql = string.Format("select * from {0} a where SceneID = '{1}' ;", table, EscapeValue(sceneID));
        return QuerySelectMany<T>(sql);
    }

    public static T[] GetAllByTable<T>(string table) where T : new()
    {
        // The whole table sorted by ID. As with the other helpers, an empty table gives null.
        string sql = string.Format("select * from {0} order by ID", table);
        return QuerySelectMany<T>(sql);
    }
}

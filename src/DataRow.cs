using System.Collections.Generic;

// A DataRow is just a dictionary<string, object> where the key is the column name and the object is the data.
public class DataRow : Dictionary<string, object> {
    public DataRow() { }

    /// <summary>
    /// Reading a missing column gives null rather than throwing. Setting a column adds it or
    /// overwrites it.
    /// </summary>
    public new object this[string column] {
        get{
            return ContainsKey(column) ? base[column] : null;
        }
        set {
            if( ContainsKey(column) ) base[column] = value;
            else Add(column, value);
        }
    }
}

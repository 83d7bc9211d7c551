using System;
using System.Collections.Generic;
using System.Linq;


// A DataTable has a list of columns that defines which columns the table has
// and the order in which values are given when a row is created and inserted.
// The rows are stored in a List of DataRow.
public class DataTable {
    public DataTable() {
        this.Columns = new List<string>();
        this.Rows = new List<DataRow>();
    }

    public List<string> Columns { get; set; }

    public List<DataRow> Rows { get; set; }

    public DataRow this[int row] {
        get {
            return this.Rows[row];
        }
    }

    /// <summary>
    /// Values are matched to Columns by position. A count mismatch throws before any row is built,
    /// so Rows never gets a partial row.
    /// </summary>
    public void AddRow(object[] values) {
        if (values.Length != this.Columns.Count) {
            throw new IndexOutOfRangeException("The number of values in the row must match the number of column");
        }

        DataRow newRow = new DataRow();

        for (int i = 0; i < values.Length; i++) {
            newRow[this.Columns[i]] = values[i];
        }

        this.Rows.Add(newRow);
    }
}

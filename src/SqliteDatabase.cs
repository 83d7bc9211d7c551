/*
 * Runs SQL on the persistent copy of a shipped database and returns the rows as a DataTable. Each
 * ExecuteQuery opens its own connection, adds one column per result field, fills each row through
 * ReadCell and closes everything before returning, so nothing stays open between calls. Library
 * errors come out as the unqualified SqliteException.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Opens a database shipped in StreamingAssets from its copy in the persistent data folder. The
/// copy is made on first use, or every time when overwrite is set. Cells come back typed by the
/// column's declared type, so they fit the row classes' properties.
/// </summary>
public class SqliteDatabase
{
    private string pathDB;

    public SqliteDatabase(string dbName, bool overwrite)
    {
        pathDB = Path.Combine(Application.persistentDataPath, dbName);
        string sourcePath = Path.Combine(Application.streamingAssetsPath, dbName);

        if (overwrite || !File.Exists(pathDB))
        {
            if (!File.Exists(sourcePath))
            {
                // This is checked only when a copy is needed, so an existing copy is still used
                // even if the shipped file is gone.
                throw new SqliteException("Could not find the database " + sourcePath);
            }
            File.Copy(sourcePath, pathDB, true);
        }
    }

    public DataTable ExecuteQuery(string query)
    {
        DataTable dataTable = new DataTable();
        try
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + pathDB))
            {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        // Columns come from the result's field names before any row is read, so a
                        // query with no rows still yields its columns.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            dataTable.Columns.Add(reader.GetName(i));
                        }
                        while (reader.Read())
                        {
                            object[] row = new object[reader.FieldCount];
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                row[i] = ReadCell(reader, i);
                            }
                            dataTable.AddRow(row);
                        }
                    }
                }
            }
        }
        catch (SqliteException)
        {
            throw;
        }
        catch (Microsoft.Data.Sqlite.SqliteException e)
        {
            // Only the message is carried over; the library exception's error code and stack trace
            // are dropped.
            throw new SqliteException(e.Message);
        }
        return dataTable;
    }

    /// <summary>
    /// BIGINT is tested before INT because it contains INT. For the declared types "bigint",
    /// "INTEGER", "DOUBLE", "FLOAT" and "TEXT", the cell comes back as a long, int, double, float
    /// and string; SQL NULL gives null.
    /// </summary>
    private static object ReadCell(SqliteDataReader reader, int i)
    {
        if (reader.IsDBNull(i))
        {
            return null;
        }
        string declared = reader.GetDataTypeName(i).ToUpperInvariant();
        if (declared.Contains("BIGINT"))
        {
            return reader.GetInt64(i);
        }
        if (declared.Contains("INT"))
        {
            return reader.GetInt32(i);
        }
        if (declared.Contains("DOUBLE"))
        {
            return reader.GetDouble(i);
        }
        if (declared.Contains("REAL") || declared.Contains("FLOA"))
        {
            return reader.GetFloat(i);
        }
        return reader.GetString(i);
    }
}

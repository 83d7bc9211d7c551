/*
 * Points the Application's data and streaming paths at a data folder and builds the SQLite
 * database the game reads from the SQL script in the source tree. Prepare finds the source root,
 * registers its Resources folder, then calls MakeDatabase, which rebuilds the database only when
 * it is missing or older than the script.
 */
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// What Unity's build and player hand the game: the data folder, StreamingAssets with FPS03.db
/// made from its SQL text, and the Resources folder with the Localization table.
/// </summary>
public static class GameFiles
{
    public static string SourceRoot
    {
        get
        {
            string dir = System.AppContext.BaseDirectory;
            // Walks up parent folders until one holds Game.csproj; if none does, the walk runs
            // past the root and gives null.
            while (dir != null && !File.Exists(Path.Combine(dir, "Game.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }

    public static void Prepare(string dataFolder)
    {
        string streaming = Path.Combine(dataFolder, "StreamingAssets");
        Directory.CreateDirectory(streaming);
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = streaming;
        string resources = Path.Combine(SourceRoot, "Resources");
        // The check keeps repeated Prepare calls from adding the same folder twice.
        if (!Resources.roots.Contains(resources))
        {
            Resources.roots.Add(resources);
        }
        MakeDatabase(Path.Combine(SourceRoot, "StreamingAssets", "FPS03.sql"), Path.Combine(streaming, "FPS03.db"));
    }

    public static void MakeDatabase(string sqlFile, string dbFile)
    {
        // Skips the rebuild when the database is at least as new as the script, so an edited
        // script triggers a rebuild on the next run.
        if (File.Exists(dbFile) && File.GetLastWriteTimeUtc(dbFile) >= File.GetLastWriteTimeUtc(sqlFile))
        {
            return;
        }
        File.Delete(dbFile);
        // Clearing the pools and turning pooling off means no pooled connection keeps the new file
        // open after the using block.
        SqliteConnection.ClearAllPools();
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + dbFile + ";Pooling=False"))
        {
            connection.Open();
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(sqlFile);
                command.ExecuteNonQuery();
            }
        }
    }
}

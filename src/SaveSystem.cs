/*
 * Saves and loads game state as single BinaryFormatter objects in files under
 * Application.persistentDataPath. Chunk data and the seed, both as MapData, go into folders
 * numbered by save slot, and the slot list goes into one gameData file. Each Save method builds
 * its data object and hands it to Write. Each Load method passes the path to Read and casts the
 * result back, so a file holding another type fails with an invalid cast.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Save files under persistentDataPath: chunks in mapData&lt;slot&gt;, the seed in
/// seedData&lt;slot&gt;, both named MapPath + "." + name, and the save slots in gameData.
/// </summary>
public static partial class SaveSystem
{
    public static string MapPath = "map";

    public static void SaveMap(Chunk chunk, string name, int newGame)
    {
        // Slot 2 and name "a" give <persistentDataPath>/mapData2/map.a, and the mapData2 folder
        // must already exist, as FileStream creates no folders.
        Write(Application.persistentDataPath + "/mapData" + newGame + "/" + MapPath + "." + name, new MapData(chunk));
    }

    public static MapData LoadMap(string name, int newGame)
    {
        return (MapData)Read(Application.persistentDataPath + "/mapData" + newGame + "/" + MapPath + "." + name);
    }

    public static void SaveSeed(Generation generation, string name, int newGame)
    {
        Write(Application.persistentDataPath + "/seedData" + newGame + "/" + MapPath + "." + name, new MapData(generation));
    }

    public static MapData LoadSeed(string name, int newGame)
    {
        return (MapData)Read(Application.persistentDataPath + "/seedData" + newGame + "/" + MapPath + "." + name);
    }

    public static void SaveGames(Load load)
    {
        Write(Application.persistentDataPath + "/gameData", new GameSelectionData(load));
    }

    /// <summary>
    /// Returns null while no slot has been saved yet.
    /// </summary>
    public static GameSelectionData LoadGames()
    {
        string path = Application.persistentDataPath + "/gameData";
        if (File.Exists(path))
        {
            return (GameSelectionData)Read(path);
        }
        return null;
    }

    public static void Write(string path, object data)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create replaces any file already at the path.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            formatter.Serialize(stream, data);
        }
    }

    public static object Read(string path)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Open throws when the file is missing; only LoadGames checks first.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return formatter.Deserialize(stream);
        }
    }
}

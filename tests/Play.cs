using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays the example's scenes with saves in a folder of its own.</summary>
public abstract class Play
{
    protected readonly string saves = Directory.CreateTempSubdirectory("saves").FullName;

    protected Play()
    {
        Application.persistentDataPath = saves;
        Scenes.Register();
    }

    protected static T One<T>() => Engine.FindAll<T>().Single();

    /// <summary>The menu runs, its slot button is clicked, then the game scene runs.</summary>
    protected static void StartGame(int slot, int frames = 3)
    {
        SceneManager.LoadScene(Scenes.Menu);
        Engine.Frame(2);
        One<Load>().GameButton(slot);
        Engine.Frame(frames);
    }

    protected static Chunk ChunkAt(int x, int y, bool background = false) =>
        Engine.FindAll<Chunk>().Single(c => c.Position == new Vector3Int(x, y, 0) && c.Background == background);

    protected static GameObject Drop(GameObject prefab, float x, float y) =>
        Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity, GameObject.FindGameObjectWithTag("ItemsRoot").transform);
}

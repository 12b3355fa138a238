/*
 * Plays the menu and game scenes against a fresh save folder to check chunk generation, saving,
 * reloading and unloading, per-slot seeds, the menu's slot state, the entry point and ore
 * eligibility. A chunk covers 16 by 16 tiles from its world position, -1 marks an empty tile, and
 * its save key is x, a comma, y and 1 for background or 0 for foreground, as in "0,00". Each
 * dropped item is saved by its chunk as x, y, list digit and index.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldTests : Play
{
    /// <summary>
    /// Index i is local x i / 16 and y i % 16, so i 17 is (1, 1).
    /// </summary>
    static int[] Tiles(Chunk chunk) => Enumerable.Range(0, 256).Select(i => chunk.GetChunkTile(new Vector3Int(i / 16, i % 16, 0))).ToArray();

    static List<(Vector3, Color)> Trees(Chunk chunk) =>
        chunk.TreeRoot.transform.Cast<Transform>().Select(t => (t.position, t.GetComponent<SpriteRenderer>().color)).ToList();

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    [Fact]
    public void NewChunkFillsItselfByTheRulesAndSavesOutsideTheMenu()
    {
        // The menu already generates and shows the world but writes nothing until a slot is
        // picked.
        SceneManager.LoadScene(Scenes.Menu);
        Engine.Frame(3);
        Assert.Contains(Tiles(ChunkAt(0, 0)), t => t != -1);
        Assert.Empty(Directory.GetFiles(saves, "*", SearchOption.AllDirectories));

        One<Load>().GameButton(1);
        Engine.Frame(2);
        Generation g = One<Generation>();
        TileInformation ti = One<TileInformation>();
        int trees = 0, ores = 0;
        foreach (Chunk chunk in Engine.FindAll<Chunk>())
        {
            MapData saved = SaveSystem.LoadMap(chunk.Position.x + "," + chunk.Position.y + (chunk.Background ? 1 : 0), 1);
            for (int x = 0; x < 16; x++)
            {
                int wx = chunk.Position.x + x;
                // Both levels are Perlin noise over world x; at or above the surface height a tile
                // is empty, the top row is 1, rows above stone minus 7 are 0, deeper rows 2. For
                // height 20 and stone 10, y 19 is 1, y 4 to 18 are 0 and y 3 is 2.
                int height = Mathf.RoundToInt(g.heightValue * Mathf.PerlinNoise(wx / g.smoothness, g.seed)) + g.extraHeight;
                int stone = Mathf.RoundToInt(g.HeightValue * Mathf.PerlinNoise(wx / g.Smoothness, g.seed)) + g.exHeight;
                for (int y = 0; y < 16; y++)
                {
                    int wy = chunk.Position.y + y;
                    int expected = wy >= height ? -1 : wy == height - 1 ? 1 : wy > stone - 7 ? 0 : 2;
                    // Ores from index 3 up are tried in order below the top row, a later match
                    // replacing an earlier one.
                    for (int i = 3; i < ti.tile.Length && wy < height - 1; i++)
                    {
                        if (g.CheckPerlinEligibility(new Vector3Int(wx, wy, 0), ti.depthMin[i], ti.depthMax[i], ti.perlinSpeed[i], ti.perlinLevel[i], height))
                        {
                            expected = i;
                        }
                    }
                    ores += expected >= 3 ? 1 : 0;
                    Assert.Equal(expected, chunk.GetChunkTile(new Vector3Int(x, y, 0)));
                    // The save holds three ints per tile in the same column order with the tile id
                    // third, so x 1, y 2 is at 56.
                    Assert.Equal(expected, saved.TilesToSave[(x * 16 + y) * 3 + 2]);
                }
            }
            foreach ((Vector3 position, Color colour) in Trees(chunk))
            {
                trees++;
                // The tile 7 below each tree is a top-row 1; green is fixed at 0.7 and blue lies
                // between 0.5 and 0.8.
                Assert.Equal(1, chunk.GetChunkTile(new Vector3Int((int)position.x - chunk.Position.x, (int)position.y - 7 - chunk.Position.y, 0)));
                Assert.Equal(0.7f, colour.g);
                Assert.InRange(colour.b, 0.5f, 0.8f);
            }
        }
        Assert.True(trees > 0 && ores > 0);
    }

    [Fact]
    public void SavedChunkComesBackWithItsTilesTreesAndItems()
    {
        StartGame(1);
        ItemRegistry ir = One<ItemRegistry>();
        Chunk chunk = Engine.FindAll<Chunk>().Where(c => !c.Background).OrderByDescending(c => c.TreeRoot.transform.childCount).First();
        Vector3Int position = chunk.Position;
        Drop(ir.Blocks[2], position.x + 5, position.y + 3);
        chunk.Save();
        int[] tiles = Tiles(chunk);
        List<(Vector3, Color)> trees = Trees(chunk);
        Assert.NotEmpty(trees);

        StartGame(1, 2);
        ir = One<ItemRegistry>();
        chunk = ChunkAt(position.x, position.y);
        Assert.Equal(trees, Trees(chunk));
        Assert.NotEqual(tiles, Tiles(chunk)); // a column a frame
        Engine.Frame(16);
        Assert.Equal(tiles, Tiles(chunk));
        Transform items = GameObject.FindGameObjectWithTag("ItemsRoot").transform;
        // All tiles are back after 16 more frames, yet the saved item appears only 14 frames
        // later, at its saved position.
        Assert.Equal(0, items.childCount);
        Engine.Frame(14);
        Transform item = Assert.Single(items.Cast<Transform>());
        Assert.Equal(new Vector3(position.x + 5, position.y + 3, 0), item.position);
        Assert.Equal(ir.Blocks[2].GetComponent<SpriteRenderer>().sprite, item.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ChunkUnloadsWhenThePlayerMovesAwayButNotWhileLoading()
    {
        StartGame(1);
        Chunk chunk = ChunkAt(0, 0);
        GameObject item = Drop(One<ItemRegistry>().Blocks[1], 4, 2);
        // Moving the player to x 200 unloads chunk (0,0) within a frame, destroying its item after
        // saving it as 4, 2, 1, 1; 18 chunks then stand at x 176 or more.
        Player.transform.position = new Vector3(200, 24, 0);
        Engine.Frame();
        Assert.True(chunk == null && item == null);
        Assert.Equal(new List<float> { 4, 2, 1, 1 }, SaveSystem.LoadMap("0,00", 1).ItemsToSave);
        Assert.Equal(18, Engine.FindAll<Chunk>().Count(c => c.transform.position.x >= 176));

        // Two frames after starting, the chunk is still loading, so it survives the move's first
        // frame and unloads within 30 more.
        StartGame(1, 2);
        chunk = ChunkAt(0, 0);
        Player.transform.position = new Vector3(200, 24, 0);
        Engine.Frame();
        Assert.False(chunk == null);
        Engine.Frame(30);
        Assert.True(chunk == null);
    }

    [Fact]
    public void SlotKeepsItsSeedAndTheMenuEmptiesSlotZero()
    {
        // Stale files left in slot 0's folders are gone once slot 2 has been started through the
        // menu.
        foreach (string folder in new[] { "mapData0", "seedData0" })
        {
            Directory.CreateDirectory(Path.Combine(saves, folder));
            File.WriteAllText(Path.Combine(saves, folder, "old"), "");
        }
        StartGame(2);
        Assert.Empty(Directory.GetFiles(Path.Combine(saves, "mapData0")));
        Assert.Empty(Directory.GetFiles(Path.Combine(saves, "seedData0")));
        int seed = One<Generation>().seed;
        bool[] Filled() => Engine.FindAll<Chunk>().Where(c => !c.Background).OrderBy(c => c.Position.x).ThenBy(c => c.Position.y)
            .SelectMany(c => Tiles(c).Select(t => t != -1)).ToArray();
        bool[] surface = Filled();

        Directory.Delete(Path.Combine(saves, "mapData2"), true); // so the chunks generate again
        StartGame(2);
        // Slot 2's seed comes back from its save, so the regenerated chunks fill the same tiles.
        Assert.Equal(seed, One<Generation>().seed);
        Assert.Equal(surface, Filled());
    }

    [Fact]
    public void SlotButtonStartsTheGameAndTheMenuRemembersTheSlot()
    {
        SceneManager.LoadScene(Scenes.Menu);
        Engine.Frame(2);
        // The slot goes into Load.NewGame and the game scene's Inventory exists before any frame
        // runs.
        One<Load>().GameButton(3);
        Assert.Equal(3, Load.NewGame);
        Assert.Single(Engine.FindAll<Inventory>());

        // Back in the menu the slot number is 0 again, and only slot 3 is labelled "Game 3" and
        // active.
        SceneManager.LoadScene(Scenes.Menu);
        Engine.Frame();
        Load load = One<Load>();
        Assert.Equal(0, Load.NewGame);
        Assert.Equal(("New Game", "New Game", "Game 3"), (load.GameText1, load.GameText2, load.GameText3));
        Assert.Equal((false, false, true), (load.gameActicve1, load.gameActicve2, load.gameActicve3));
    }

    [Fact]
    public void ExampleStartsTheChosenSlotAndLeavesItsSaves()
    {
        // The entry point takes a slot and a frame rate, sets the target frame rate to 60 and
        // leaves slot 2's map, seed and hudData files.
        Application.targetFrameRate = -1;
        typeof(Scenes).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "2", "60" } });
        Assert.Equal(60, Application.targetFrameRate);
        Assert.NotEmpty(Directory.GetFiles(Path.Combine(saves, "mapData2")));
        Assert.True(File.Exists(Path.Combine(saves, "seedData2", SaveSystem.MapPath + ".SAVE")));
        Assert.True(File.Exists(Path.Combine(saves, "hudData.2")));
    }

    [Fact]
    public void PerlinEligibilityKeepsTheDepthRangeAndTheZeroRules()
    {
        Generation g = new GameObject("Generation").AddComponent<Generation>();
        // The tile sits depth rows under a height of 20, and the zone and map levels each fill two
        // parameters.
        bool Check(int depth, float min, float max, float speed = 1, float level = 0, float zoneLevel = 0, float mapLevel = 0) =>
            g.CheckPerlinEligibility(new Vector3Int(0, 20 - depth, 0), min, max, speed, level, 20, zoneLevel, zoneLevel, mapLevel, mapLevel);
        // Depth runs from min inclusive to max exclusive; a -1 bound lets depths past the other
        // bound pass, as 50 against max 5 and 1 against min 3. Speed and level of 0 fail, as does
        // 1.01 for level, zone level or map level.
        Assert.True(Check(3, 3, 5));
        Assert.True(Check(4, 3, 5));
        Assert.False(Check(5, 3, 5));
        Assert.False(Check(2, 3, 5));
        Assert.True(Check(50, -1, 5));
        Assert.True(Check(1, 3, -1));
        Assert.False(Check(4, 3, 5, 0, 0));
        Assert.False(Check(4, 3, 5, level: 1.01f));
        Assert.False(Check(4, 3, 5, zoneLevel: 1.01f));
        Assert.False(Check(4, 3, 5, mapLevel: 1.01f));
    }

    [Fact]
    public void EachDroppedItemIsSavedByTheChunkItLiesIn()
    {
        StartGame(1);
        ItemRegistry ir = One<ItemRegistry>();
        ir.Blocks = Enumerable.Repeat(ir.Blocks[0], 10).Append(ir.Blocks[3]).ToArray(); // Blocks[10] is wood
        GameObject[] items = { Drop(ir.Tools[1], 5, 3), Drop(ir.Items[1], -3.5f, 2), Drop(ir.Blocks[10], 20.5f, 17.9f) };
        // Each chunk saves only items inside its own 16 by 16 area, so (0,16) saves none and
        // (16,16) takes the one at (20.5, 17.9).
        ChunkAt(0, 16).Save();
        ChunkAt(0, 0).Save();
        ChunkAt(-16, 0).Save();
        ChunkAt(16, 16).Save();
        Assert.Empty(SaveSystem.LoadMap("0,160", 1).ItemsToSave);
        Assert.Equal(new List<float> { 5, 3, 2, 1 }, SaveSystem.LoadMap("0,00", 1).ItemsToSave);
        Assert.Equal(new List<float> { -3.5f, 2, 3, 1 }, SaveSystem.LoadMap("-16,00", 1).ItemsToSave);
        Assert.Equal(new List<float> { 20.5f, 17.9f, 1, 10 }, SaveSystem.LoadMap("16,160", 1).ItemsToSave);
        // After the saves and a frame none of the dropped objects remain.
        Engine.Frame();
        Assert.All(items, item => Assert.True(item == null));
    }
}

// The engine's part: builds the scenes that the engine's scene files would hold, with the tags the
// scripts look for and blank sprites as art. The tests build the same scenes.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Load.GameButton loads the game by the literal "GameScene", so Game must keep that value or
    /// the builder lookup finds no scene.
    /// </summary>
    public const string Menu = "MainScene";
    public const string Game = "GameScene";
    public const int GroundLayer = 8;

    public static void Register()
    {
        Engine.Register(Menu, () =>
        {
            // The camera stands in for the player, so in the menu chunks load around the origin:
            // cells -16, 0 and 16 on each axis, 18 chunks with backgrounds.
            World(true, new GameObject("Main Camera"));
            // Adding Load runs its Awake at once, which sets Load.NewGame to 0 before any slot is
            // chosen.
            new GameObject("Load").AddComponent<Load>();
        });
        Engine.Register(Game, BuildGame);
    }

    static void World(bool mainScene, GameObject player)
    {
        // ChunkLoader.Start finds this component by the "Generation" tag and reads size from it
        // each frame.
        Generation g = Tagged("Generation", "Generation").AddComponent<Generation>();
        g.heightValue = 10;
        g.smoothness = 20;
        g.extraHeight = 10;
        g.HeightValue = 10;
        g.Smoothness = 15;
        g.exHeight = 10;
        // ChunkLoader rounds the player's position down to a multiple of this: x 8 gives 0, and y
        // 24 gives 16.
        g.size = 16;
        g.MainScene = mainScene;
        g.Trees = new[] { Sprited(Prefab("Tree"), "tree"), Sprited(Prefab("BackgroundTree"), "background tree") };
        Sprited(Child(g.Trees[0], "Shadow"), "shadow");

        TileInformation ti = Tagged("TileInformation", "TileInfo").AddComponent<TileInformation>();
        ti.tile = new[] { "stone", "grass", "down-grass", "iron", "coal" }.Select(n => new Tile { name = n }).ToArray();
        ti.depthMin = new float[] { -1, -1, -1, 3, -1 };
        ti.depthMax = new float[] { -1, -1, -1, 30, -1 };
        ti.perlinSpeed = new float[] { 0, 0, 0, 0.3f, 0.2f };
        ti.perlinLevel = new float[] { 0, 0, 0, 0.55f, 0.6f };

        ChunkLoader loader = new GameObject("Grid").AddComponent<ChunkLoader>();
        loader.Player = player;
        loader.Distance = 1;
        // Prefabs stay out of the scene, so only the chunks that ChunkLoader instantiates under
        // Grid run.
        loader.ChunkPrefab = ChunkPrefab(false);
        loader.BackgroundChunkPrefab = ChunkPrefab(true);
    }

    static GameObject ChunkPrefab(bool background)
    {
        GameObject root = Prefab(background ? "BackgroundChunk" : "Chunk");
        root.AddComponent<BoxCollider2D>();
        Chunk chunk = root.AddComponent<Chunk>();
        // Instantiate remaps fields that point inside the copied hierarchy, so in each chunk copy,
        // chunk and TreeRoot refer to that copy's own children.
        chunk.chunk = Child(root, "Tilemap").AddComponent<Tilemap>();
        chunk.TreeRoot = Child(root, "TreeRoot");
        chunk.TreeChance = 6;
        chunk.Background = background;
        return root;
    }

    static void BuildGame()
    {
        GameObject player = Tagged("Player", "Player");
        // This puts the player in chunk cell (0, 16), so the first frame loads cells x -16 to 16
        // and y 0 to 32.
        player.transform.position = new Vector3(8, 24, 0);
        player.AddComponent<BoxCollider2D>();
        World(false, player);
        GameObject itemsRoot = Tagged("ItemsRoot", "ItemsRoot");
        ItemRegistry ir = Tagged("ItemRegistry", "ItemRegistry").AddComponent<ItemRegistry>();
        Inventory inventory = new GameObject("Inventory").AddComponent<Inventory>();
        // The handler's inventory, registry and player lie outside the item prefab, so every copy
        // keeps pointing at these same scene objects.
        GameObject[] Items(params string[] names) => names.Select(n =>
        {
            GameObject item = Sprited(Prefab(n), n);
            item.AddComponent<BoxCollider2D>();
            item.AddComponent<Rigidbody2D>();
            ItemHandler handler = item.AddComponent<ItemHandler>();
            handler.inventory = inventory;
            handler.ir = ir;
            handler.Player = player;
            return item;
        }).ToArray();
        ir.Blocks = Items("dirt", "stone", "grass", "wood");
        ir.Tools = Items("pickaxe", "axe", "sword");
        ir.Items = Items("empty", "stick");

        HoldingItem hi = new GameObject("HoldingItem").AddComponent<HoldingItem>();
        hi.i = inventory;
        hi.ir = ir;
        // Each item gets one held child, in the order Blocks, Tools, Items: 4 + 3 + 2 = 9 entries,
        // with entry i matching the i-th item of that joined order.
        foreach (GameObject item in ir.Blocks.Concat(ir.Tools).Concat(ir.Items))
        {
            GameObject held = Child(player, "Held " + item.name);
            held.AddComponent<SpriteRenderer>().sprite = item.GetComponent<SpriteRenderer>().sprite;
            hi.HoldingItems.Add(held);
        }

        BlockPlacement bp = new GameObject("BlockPlacement").AddComponent<BlockPlacement>();
        bp.Player = player;

        inventory.ir = ir;
        inventory.hi = hi;
        inventory.bp = bp;
        inventory.ItemsRoot = itemsRoot;
        GameObject[] slots = Enumerable.Range(1, 8).Select(n =>
        {
            GameObject slot = new GameObject("Slot" + n);
            GameObject button = Child(slot, "Button");
            button.AddComponent<Button>();
            // Counted builds the image at the root; reparenting carries its Count and Text
            // children along.
            Counted("Image").transform.SetParent(button.transform);
            return slot;
        }).ToArray();
        inventory.Slot1 = slots[0];
        inventory.Slot2 = slots[1];
        inventory.Slot3 = slots[2];
        inventory.Slot4 = slots[3];
        inventory.Slot5 = slots[4];
        inventory.Slot6 = slots[5];
        inventory.Slot7 = slots[6];
        inventory.AmorSlot = slots[7];
        inventory.MouseSlot = Counted("MouseSlot");

        // The enemies' ground: a painted tilemap of 64 by 4 cells whose top is at world y 0.
        GameObject map = new GameObject("Map") { layer = GroundLayer };
        map.transform.position = new Vector3(-32, -4, 0);
        Tilemap tilemap = map.AddComponent<Tilemap>();
        Tile ground = new Tile { name = "ground" };
        for (int x = 0; x < 64; x++)
        {
            for (int y = 0; y < 4; y++)
            {
                tilemap.SetTile(new Vector3Int(x, y, 0), ground);
            }
        }
        BoxCollider2D collider = map.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(64, 4);
        // With the map's origin at (-32, -4), this offset centres the box at world (0, -2),
        // spanning x -32 to 32 and y -4 to 0.
        collider.offset = new Vector2(32, 2);
        // Its Start copies (-32, -4, 0) into MapPosition, so world cell (0, -1) becomes map cell
        // (32, 3), the top row.
        ProceduralGeneration pr = map.AddComponent<ProceduralGeneration>();
        inventory.pr = pr;

        GameObject enemy = Sprited(Prefab("Enemy"), "enemy");
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>().size = new Vector2(6, 6); // its trigger
        EnemyScript script = enemy.AddComponent<EnemyScript>();
        script.pr = pr;
        script.groundCheck = Child(enemy, "groundCheck").transform;
        // The prefab stands at the origin, so groundCheck sits 0.5 below the enemy; copies keep
        // that offset because moving a transform moves its children.
        script.groundCheck.position = new Vector3(0, -0.5f, 0);
        // 1 << 8 = 256 selects layer 8, where Map is the only object, so the check ignores every
        // other collider; with radius 0.2 it hits the box top at y 0 while groundCheck is at y 0.2
        // or lower.
        script.whatIsGround = 1 << GroundLayer;
        script.checkRadius = 0.2f;
        script.jumpForce = 8;
        script.Player = player;
        script.Map = tilemap;

        EnemySpawning spawning = new GameObject("EnemySpawning").AddComponent<EnemySpawning>();
        spawning.pr = pr;
        spawning.Player = player;
        spawning.Map = tilemap;
        spawning.Enemy = enemy;

        new GameObject("FPS").AddComponent<FPS>();
    }

    static GameObject Tagged(string name, string tag) => new GameObject(name) { tag = tag };

    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        Engine.Prefab(prefab);
        return prefab;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static GameObject Sprited(GameObject gameObject, string sprite)
    {
        // Each call makes a new blank Sprite; held items share one with their item only because
        // the sprite is copied across from it.
        gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
        return gameObject;
    }

    /// <summary>An image with a count: child 0 holds the count, its child 0 the text.</summary>
    static GameObject Counted(string name)
    {
        GameObject image = new GameObject(name);
        image.AddComponent<Image>();
        Child(Child(image, "Count"), "Text").AddComponent<TextMeshProUGUI>();
        return image;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
/// <summary>
/// Terrain chunk of g.size by g.size tiles; loads its tiles, trees and items from the slot's save
/// file if one exists, otherwise asks Generation to build it.
/// </summary>
public class Chunk : MonoBehaviour
{
    Generation g;
    TileInformation ti;
    ItemRegistry ir;
    public Tilemap chunk;
    [Range(0, 100)] public int TreeChance;
    public bool Background;
    public GameObject TreeRoot;
    [HideInInspector] public Vector3Int Position;
    [HideInInspector] public List<int> TilesToSave;
    [HideInInspector] public List<float> TreesToSave;
    [HideInInspector] public List<float> ItemsToSave;
    private string saveName;
    /// <summary>
    /// False while a chunk is generating or loading, so Unload neither saves a half-built chunk nor
    /// destroys it.
    /// </summary>
    private bool canSave;
    private int newGame;
    private int background;
    private float green;
    private float red;
    GameObject ItemsRoot;
    private void Start()
    {
        red = 0f;
        green = 0.7f;
        newGame = Load.NewGame;
        background = 0;
        // The 0 or 1 here is appended to the save name, so foreground and background chunks at the
        // same position keep separate files.
        if (Background)
        {
            background = 1;
        }
        g = GameObject.FindGameObjectWithTag("Generation").GetComponent<Generation>();
        ti = GameObject.FindGameObjectWithTag("TileInfo").GetComponent<TileInformation>();
        if (!g.MainScene)
        {
            ir = GameObject.FindGameObjectWithTag("ItemRegistry").GetComponent<ItemRegistry>();
        }
        
        ItemsRoot = GameObject.FindGameObjectWithTag("ItemsRoot");
        canSave = true;

        SetPosition();

        // The file checked here must match the name SaveSystem.SaveMap writes: MapPath, then ".",
        // then "x,y" plus the background digit.
        if (System.IO.File.Exists(Application.persistentDataPath + "/mapData" + newGame + "/" + SaveSystem.MapPath + "." + saveName + background) && !g.MainScene) // If it finds a file with the same name as this chunks name then it doesnt generate (loads save file) also only load files when not in mainscene
        {
            // Trees load synchronously before the tile coroutine starts, so canSave is already
            // false when loading begins.
            loadTrees();
            StartCoroutine(loadMap());
            if (!Background)
            {
                StartCoroutine(loadItems());
            }
        }
        else // if file dosent exist generate
        {
            generation();
        }
    }

    void SetPosition()
    {
        //Collider position set
        Vector2 colliderSize = GetComponent<BoxCollider2D>().size;
        colliderSize.x = g.size;
        colliderSize.y = g.size;
        GetComponent<BoxCollider2D>().size = colliderSize;

        Vector2 colliderOffset = GetComponent<BoxCollider2D>().offset;
        // Integer division, so an odd size puts the offset half a tile short of the centre; with
        // size 16 the offset is 8.
        colliderOffset.x = g.size / 2;
        colliderOffset.y = g.size / 2;
        GetComponent<BoxCollider2D>().offset = colliderOffset;

        //Set position variables to chunks
        Position = new Vector3Int((int)transform.position.x, (int)transform.position.y, 0);
        saveName = Position.x + "," + Position.y;
    }

    /// <summary>
    /// When canSave is false the chunk is neither saved nor destroyed; the caller must try again
    /// later.
    /// </summary>
    public void Unload() // unload chunk
    {
        if (canSave)
        {
            Save();
            Destroy(gameObject); //decpycuwa game object
        }

    }

    public void Save() // saves chunk to a file
    {
        // Each list is rebuilt from scratch on every save, so the scene as it is now is the only
        // source of truth.
        GetMapSaveList(); //get all tiles and put in list

        GetTreeSaveList(); //get all trees and put in list

        if (!Background && !g.MainScene) //if chunk is foregound and not in the main scene save the the items and get the item list
        {
            GetItemSaveList();
        }

        SaveSystem.SaveMap(this, saveName + background, newGame); // save system api and save chunk
    }

    /// <summary>
    /// Each tile is stored as three ints, local x, local y and its index in ti.tile, or -1 for
    /// empty; size 16 gives 768 ints.
    /// </summary>
    private void GetMapSaveList()
    {
        TilesToSave = new List<int>();
        for (int i = 0; i < g.size; i++) //2d for loop so it loops throughall the tiles in the chunk
        {
            for (int t = 0; t < g.size; t++)
            {
                TilesToSave.Add(i); //puts pos on tile
                TilesToSave.Add(t);

                int combinedInt = -1;
                // There is no break, so if the same tile appears twice in ti.tile the last
                // matching index wins.
                for (int j = 0; j < ti.tile.Length; j++) //get the orto tile number from the tile infomation
                {
                    if (chunk.GetTile(new Vector3Int(i, t, 0)) == ti.tile[j])
                    {
                        combinedInt = j;
                    }

                }

                TilesToSave.Add(combinedInt); //poutas tile to list
            }
        }
    }

    private void GetTreeSaveList()
    {
        TreesToSave = new List<float>();
        // Each tree is stored as four floats: world x, world y, the blue colour channel, and 0 or
        // 1 for foreground or background.
        foreach (Transform child in TreeRoot.transform) //loops through al trees in child root decpiy
        {
            GameObject tree = child.gameObject;
            Vector3 pos = tree.transform.position; // position
            Color color = tree.GetComponent<SpriteRenderer>().color; //colur lightning

            int loadBackground = 0; //foreground or background tree

            if (Background)
            {
                loadBackground = 1;
            }


            TreesToSave.Add(pos.x); //puts data to list
            TreesToSave.Add(pos.y);
            TreesToSave.Add(color.b);
            // loadTrees uses this value as the index into g.Trees, so Trees[0] must be the
            // foreground prefab and Trees[1] the background one.
            TreesToSave.Add(loadBackground);

        }
    }

    /// <summary>
    /// Saves only the dropped items whose floored position falls in this chunk, then destroys them,
    /// so each item ends up in just one chunk's file.
    /// </summary>
    private void GetItemSaveList() // to save items
    {
        ItemsToSave = new List<float>();
        foreach (Transform item in ItemsRoot.transform)
        {
            Vector3Int itemPos = new Vector3Int((int)Math.Floor(item.position.x), (int)Math.Floor(item.position.y), 0);
            // Steps x down to the chunk's start, a multiple of size; with size 16, x 37 becomes
            // 32. For negative x, the C# remainder keeps this from reaching the chunk below.
            for (int i = 0; i < g.size; i++)
            {
                if (itemPos.x % g.size != 0)
                {
                    itemPos.x--;
                }
                else
                {
                    i = g.size;
                }
            }

            for (int t = 0; t < g.size; t++)
            {
                if (itemPos.y % g.size != 0)
                {
                    itemPos.y--;
                }
                else
                {
                    t = g.size;
                }

            }

            // Only items in this chunk are written; the rest are left for the chunk that owns
            // them.
            if (itemPos == Position)
            {
                Debug.Log(item.position);
                // The code is a category digit followed by the index, which may have more than one
                // digit.
                string BlockSaveNum = ""; // 1 = block 2 = tool 3 = item [digit] = assset number on list
                for (int i = 0; i < ir.Blocks.Length; i++)
                {
                    if (item.GetComponent<SpriteRenderer>().sprite == ir.Blocks[i].GetComponent<SpriteRenderer>().sprite) //blok sprite kargot
                    {
                        BlockSaveNum = "1" + i;
                        i = ir.Blocks.Length;
                    }
                }

                for (int i = 0; i < ir.Tools.Length; i++)
                {
                    if (item.GetComponent<SpriteRenderer>().sprite == ir.Tools[i].GetComponent<SpriteRenderer>().sprite) //tool sprite kargot
                    {
                        BlockSaveNum = "2" + i;
                        i = ir.Tools.Length;
                    }
                }

                for (int i = 0; i < ir.Items.Length; i++)
                {
                    if (item.GetComponent<SpriteRenderer>().sprite == ir.Items[i].GetComponent<SpriteRenderer>().sprite)
                    {
                        BlockSaveNum = "3" + i;
                        i = ir.Items.Length;
                    }
                }

                int BlockInt = BlockSaveNum[0] - '0';
                int NumberInt = Convert.ToInt32(BlockSaveNum.Substring(1));

                ItemsToSave.Add(item.position.x);
                ItemsToSave.Add(item.position.y);
                ItemsToSave.Add(BlockInt);
                ItemsToSave.Add(NumberInt);

                Destroy(item.gameObject);
            }
        }

    }

    void generation() // make a chunk
    {
        // Generate sets canSave back to true through the last SetChunkTile call.
        canSave = false; //dont save chunk while its generating because it not be fully generated 
        StartCoroutine(g.Generate(this));
    }

    IEnumerator loadMap() // load tiles from a file
    {
        MapData data = SaveSystem.LoadMap(saveName + background, newGame); //loads file to the Map data object
        TilesToSave = data.TilesToSave; // gets list from file
        TreesToSave = data.TreesToSave;
        int count = 0;
        // Reads the same three-ints-per-tile layout that GetMapSaveList writes.
        for (int i = 0; i < TilesToSave.Count; i += 3) // increment by three as three items are saved for each tile pos x & y and num on tile list
        {
            if (TilesToSave[i + 2] != -1)
            {
                chunk.SetTile(new Vector3Int(TilesToSave[i], TilesToSave[i + 1], 0), ti.tile[TilesToSave[i + 2]]);
            }

            // Tiles were saved column by column, so a change in x means a new column; the loop
            // yields one frame per column rather than one per tile.
            if (count != TilesToSave[i]) //checks to see if next tile is the next column of tiles to see how many frames to wait for (because its sqaure therefore (size * size))
                                         //this makes it so that instead of yielding after every tile is set it only yeilds after the coloumn is finished making the tile loading faster
            {
                yield return null;
            }
            count = TilesToSave[i];

        }
        // Foreground chunks become savable only when loadItems finishes; background chunks have no
        // items to wait for.
        if (Background)
        {
            canSave = true;
        }

    }

    void loadTrees() //load trees from a file
    {
        canSave = false; //doesnt save file while loading as it wouldnt be fully loaded

        MapData data = SaveSystem.LoadMap(saveName + background, newGame); //loads file to the Map data object
        TreesToSave = data.TreesToSave; // gets list from file

        List<float> Colours = new List<float>();
        List<GameObject> temp = new List<GameObject>();

        for (int i = 0; i < TreesToSave.Count; i += 4)
        {
            Instantiate(g.Trees[(int)TreesToSave[i + 3]], new Vector3(TreesToSave[i], TreesToSave[i + 1], 0), transform.rotation, TreeRoot.transform);
            Colours.Add(TreesToSave[i + 2]);

        }

        // Relies on TreeRoot holding only the trees just loaded, in the same order, so temp[i]
        // lines up with Colours[i].
        foreach (Transform child in TreeRoot.transform) //palces al trees into a temp list
        {
            temp.Add(child.gameObject);
        }

        for (int i = 0; i < temp.Count; i++)
        {

            Color col = temp[i].GetComponent<SpriteRenderer>().color;
            col.r = red;
            col.g = green;
            col.b = Colours[i];

            if (!Background)
            {
                // Child 0 is treated as the tree's shadow sprite and is only coloured on
                // foreground trees.
                temp[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = col;
                temp[i].GetComponent<SpriteRenderer>().color = col;
            }
            temp[i].GetComponent<SpriteRenderer>().color = col;
        }
    }
    IEnumerator loadItems()
    {
        // Waits half a second before spawning items.
        yield return new WaitForSeconds(0.5f);
        MapData data = SaveSystem.LoadMap(saveName + background, newGame); //loads file to the Map data object
        ItemsToSave = data.ItemsToSave; // gets list from file

        for (int i = 0; i < ItemsToSave.Count; i += 4)
        {
            Vector3 pos = new Vector3(Convert.ToInt64(ItemsToSave[i]), Convert.ToInt64(ItemsToSave[i + 1]), 0);
            int BlockInt = (int)ItemsToSave[i + 2];
            int NumberInt = (int)ItemsToSave[i + 3];

            switch (BlockInt)
            {
                case 1:
                    Instantiate(ir.Blocks[NumberInt], pos, transform.rotation, ItemsRoot.transform);
                    break;
                case 2:
                    Instantiate(ir.Tools[NumberInt], pos, transform.rotation, ItemsRoot.transform);
                    break;
                case 3:
                    Instantiate(ir.Items[NumberInt], pos, transform.rotation, ItemsRoot.transform);
                    break;
            }
        }

        canSave = true;

    }

    public void SpawnTree(GameObject Tree, Vector3Int pos) // a function that places objects above the chunk with their own color to colour them in seperatly.
    {
        Instantiate(Tree, pos, transform.rotation, TreeRoot.transform);
    }

    /// <summary>
    /// Positions passed in are world positions and are made local here. A call with last set to
    /// true ends generation: it sets no tile, colours and tilts the trees, and allows saving.
    /// </summary>
    public void SetChunkTile(Vector3Int position, Tile tile, bool last) // function to add nTiles to the chunk
    {
        if (last) //last means last tile as all nTiles are rendered over the last tile of the chunk (trees are rendered when the tiles set function on last time is calld) means that all tiles are being renderd at same time and looks better
        {
            //color next tree
            canSave = true;
            foreach (Transform child in TreeRoot.transform)
            {
                Color col = child.GetComponent<SpriteRenderer>().color;
                col.r = red;
                col.g = green;
                col.b = UnityEngine.Random.Range(0.5f, 0.8f);
                Quaternion rot = child.GetComponent<Transform>().rotation;
                // Writes the raw quaternion z directly; small values give a slight random lean.
                rot.z = UnityEngine.Random.Range(-0.02f, 0.02f);
                child.GetComponent<Transform>().rotation = rot;

                if (!Background)
                {
                    child.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>().color = col;
                }

                child.GetComponent<SpriteRenderer>().color = col; // set colour of tree sprite plus shadow
            }
        }
        else
        {
            Vector3Int Pos = position - Position;
            chunk.SetTile(Pos, tile); //sets tile
        }
    }

    /// <summary>
    /// Expects a local tile position and returns -1 for an empty tile.
    /// </summary>
    public int GetChunkTile(Vector3Int position) // get tile from chunk and return the orto number from tile infomation
    {
        int TilePosition = -1;
        for (int i = 0; i < ti.tile.Length; i++)
        {
            if (chunk.GetTile(position) == ti.tile[i])
            {
                TilePosition = i;

            }

        }
        return TilePosition;
    }
}

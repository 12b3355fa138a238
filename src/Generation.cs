using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Tilemaps;
using Random = UnityEngine.Random;

public class Generation : MonoBehaviour
{
    TileInformation ti;
    public int seed;
    [Header("Map Height")] [Range(0, 100)] public float heightValue;
    [Range(0, 100)] public float smoothness;
    public int extraHeight;

    List<int> heights = new List<int>();

    [Header("Stone Height")] [Range(0, 100)] public float HeightValue;
    [Range(0, 100)] public float Smoothness;
    public int exHeight;

    List<int> ExtraHeights = new List<int>();

    private readonly float perlinOffsetMax = 10000f;

    [Header("Trees")] public GameObject[] Trees;

    [Header("Other")]
    public int size;
    public bool MainScene;

    private int newGame;
    private string saveName;

    private Vector2 perlinOffset;

    private void Start()
    {
        if (MainScene)
        {
     
            // The main scene always works in slot 0, and its map and seed folders are wiped on
            // each start, so nothing generated there persists.
            string path = Application.persistentDataPath + "/mapData" + 0;
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            string path1 = Application.persistentDataPath + "/seedData" + 0;
            if (Directory.Exists(path1))
            {
                Directory.Delete(path1, true);
            }
            Directory.CreateDirectory(path1);
        }

        perlinOffset = new Vector2(Random.Range(0f, perlinOffsetMax), Random.Range(0f, perlinOffsetMax));

        ti = GameObject.FindGameObjectWithTag("TileInfo").GetComponent<TileInformation>();
        saveName = "SAVE";
        newGame = Load.NewGame;


        Directory.CreateDirectory(Application.persistentDataPath + "/mapData" + Load.NewGame);
        Directory.CreateDirectory(Application.persistentDataPath + "/seedData" + Load.NewGame);


        // A fresh seed is used unless a saved one exists for this slot; either way it is saved
        // right after.
        seed = Random.Range(-1000000, 1000000);

        if (!MainScene)
        {
            if (File.Exists(Application.persistentDataPath + "/seedData" + newGame + "/" + SaveSystem.MapPath + "." + saveName))
            {
                load();
            }
            save();
        }


    }

    void save()
    {
        SaveSystem.SaveSeed(this, saveName, newGame);
    }

    void load()
    {
        MapData data = SaveSystem.LoadSeed(saveName, newGame);
        seed = data.seed;
    }

    /// <summary>
    /// Averages noise sampled at +p and -p around a random offset, then checks it against the
    /// threshold. The offset is random on every run, so these checks are not tied to the seed.
    /// </summary>
    public bool CheckPerlinLevel(Vector3Int tilePosition, float perlinSpeed, float perlinLevel, bool test) //checks the perlin noise
    {
        if (test)
        {
            Debug.Log(((Mathf.PerlinNoise(perlinOffset.x + tilePosition.x * perlinSpeed, perlinOffset.y + tilePosition.y * perlinSpeed) + Mathf.PerlinNoise(perlinOffset.x - tilePosition.x * perlinSpeed, perlinOffset.y - tilePosition.y * perlinSpeed)) / 2f) + " , " + perlinLevel);
        }
        return ((Mathf.PerlinNoise(perlinOffset.x + tilePosition.x * perlinSpeed, perlinOffset.y + tilePosition.y * perlinSpeed) + Mathf.PerlinNoise(perlinOffset.x - tilePosition.x * perlinSpeed, perlinOffset.y - tilePosition.y * perlinSpeed)) / 2f >= perlinLevel);

    }

    public bool CheckPerlinEligibility(Vector3Int tilePosition, float depthMin, float depthMax, float perlinSpeed, float perlinLevel, int surfaceHeight, float zonePerlinSpeed = 0f, float zonePerlinLevel = 0f, float mapPerlinSpeed = 0f, float mapPerlinLevel = 0f) //checks if allowed to place
    {
        // A depthMin or depthMax of -1 turns off the depth filter. Depth is counted down from the
        // surface and the range includes the minimum but not the maximum.
        if (depthMin != -1 && depthMax != -1)
        {
            int targetDepth = surfaceHeight - tilePosition.y;
            if (!(targetDepth >= depthMin && targetDepth < depthMax))
            {
                return false;
            }
        }

        // A speed and level of 0 skip the map and zone filters, but the same zeros for the tile's
        // own noise always reject it.
        if ((mapPerlinSpeed == 0 && mapPerlinLevel == 0) || CheckPerlinLevel(tilePosition, mapPerlinSpeed, mapPerlinLevel, false))
        {
            if ((zonePerlinSpeed == 0f && zonePerlinLevel == 0f) || CheckPerlinLevel(tilePosition, zonePerlinSpeed, zonePerlinLevel, false))
            {
                if (perlinSpeed == 0f && perlinLevel == 0f)
                {
                    return false;
                }
                return CheckPerlinLevel(tilePosition, perlinSpeed, perlinLevel, false);
            }
        }

        return false;
    }

    public IEnumerator Generate(Chunk chunk)
    {
        int startX = chunk.Position.x;
        int Ydown = chunk.Position.y;

        heights = new List<int>();
        for (int i = startX; i < startX + size; i++) //calculate tile height curve poisition
        {
            // Only this curve uses the seed, so the surface shape is repeatable within a slot.
            int height = Mathf.RoundToInt(heightValue * (Mathf.PerlinNoise(i / smoothness, seed)));
            height += extraHeight;
            heights.Add(height); //the wiggle line :) but in a list so you can get the heights based on ther x position
        }

        ExtraHeights = new List<int>();
        for (int i = startX; i < startX + size; i++) //calculate stone curve poisition
        {
            int height = Mathf.RoundToInt(HeightValue * (Mathf.PerlinNoise(i / Smoothness, seed)));
            height += exHeight;
            ExtraHeights.Add(height);
        }

        for (int x = startX; x <= (size + startX - 1); x++) // loops through all tiles (16x16)
        {
            for (int y = Ydown; y < heights[x - startX]; y++) // from the buttom of the chunk to the curve position of the x col to make the grass globals fill the curve plus extra
            {
                // Indices 0 to 2 are the stone, grass and down-grass layers handled below;
                // ore-type tiles start at 3. Tiles placed here take priority, because the layer
                // pass only fills empty cells.
                for (int i = 3; i < ti.tile.Length; i++) // loop through al diffrent types of tiles in the tile information script (e.x lava, stnone)
                {
                    // Ores are never placed on the top surface row, height - 1.
                    if (CheckPerlinEligibility(new Vector3Int(x, y, 0), ti.depthMin[i], ti.depthMax[i], ti.perlinSpeed[i], ti.perlinLevel[i], heights[x - startX]) && heights[x - startX] - 1 != y) //checks if conditions are met to place tile
                    {
                        chunk.SetChunkTile(new Vector3Int(x, y, 0), ti.tile[i], false); //sets tile (stone, lava....)
                    }
                }

                for (int i = 0; i <= 2; i++) //loop through diffrent layers (stone, globals, down grass)
                {
                    long stone = 0;
                    long grass = 0;
                    if (i == 0) // stone layers
                    {
                        stone = ((ExtraHeights[x - startX] - 7));
                        grass = (-2 + (heights[x - startX]) + 1);
                    }

                    else if (i == 1) //grass layer
                    {
                        stone = (-1 + (heights[x - startX]) - 1);
                        grass = (-1 + (heights[x - startX]) + 1);
                    }

                    else if (i == 2) //grass down
                    {
                        // This lower bound is effectively unlimited, so down-grass fills
                        // everything beneath the grass row that is still empty.
                        stone = (-100000000 + (heights[x - startX]) - 1); //big number so it spawns al the way down :)
                        grass = (-1 + heights[x - startX] + 1);
                    }

                    if (y > stone && y < grass && chunk.GetChunkTile(new Vector3Int(x - startX, y - Ydown, 0)) == -1) // checks that tile is empty and in between the stone level and lower grass level
                    {
                        chunk.SetChunkTile(new Vector3Int(x, y, 0), ti.tile[i], false); //sets tile
                        if (i == 1 && Random.Range(0, chunk.TreeChance) == 0) // if grass tile also plades trees depending on tree chance set in chunk stats script (random generates a number between 0 and treeChance if its 0 then you spawn a tree otherwise you dont)
                        {
                            int TreeType = 0;
                            if (chunk.Background)
                            {
                                TreeType = 1; // background or foreground trees
                            }
                            // Trees are placed 7 tiles above the grass tile.
                            chunk.SpawnTree(Trees[TreeType], new Vector3Int(x, y + 7, 0));
                        }
                    }
                }

                // At the chunk's top row, y jumps to the surface height so the loop stops; the
                // rest of the column is not generated.
                if ((y - Ydown) == size - 1) //if chunk size is -1 its the last row so set to the height of the curve to fill the curve fully
                {
                    y = heights[x - startX];
                }
            }
        }
        // The last flag finishes generation; this call sets no tile.
        chunk.SetChunkTile(new Vector3Int(0, 0, 0), ti.tile[1], true);


        if (!MainScene)
        {
            chunk.Save();
        }

        yield break;
    }
}

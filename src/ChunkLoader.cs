using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the chunks around the player: every chunk cell within Distance cells of the player's gets a
/// foreground and a background chunk, and chunks farther away are asked to unload each frame until
/// they accept.
/// </summary>
public class ChunkLoader : MonoBehaviour
{
    public GameObject Player;
    public GameObject ChunkPrefab;
    public GameObject BackgroundChunkPrefab;
    public int Distance;
    Generation g;
    // Keyed by the chunk's position, with z 0 for the foreground and 1 for the background chunk.
    Dictionary<Vector3Int, Chunk> chunks = new Dictionary<Vector3Int, Chunk>();

    private void Start()
    {
        g = GameObject.FindGameObjectWithTag("Generation").GetComponent<Generation>();
    }

    void Update()
    {
        int size = g.size;
        int playerX = (int)Math.Floor(Player.transform.position.x / size) * size;
        int playerY = (int)Math.Floor(Player.transform.position.y / size) * size;

        foreach (KeyValuePair<Vector3Int, Chunk> pair in new List<KeyValuePair<Vector3Int, Chunk>>(chunks))
        {
            if (pair.Value == null) // unloaded and destroyed
            {
                chunks.Remove(pair.Key);
            }
            else if (Math.Abs(pair.Key.x - playerX) > Distance * size || Math.Abs(pair.Key.y - playerY) > Distance * size)
            {
                pair.Value.Unload(); // refuses while generating or loading, so it is asked again next frame
            }
        }

        for (int x = playerX - Distance * size; x <= playerX + Distance * size; x += size)
        {
            for (int y = playerY - Distance * size; y <= playerY + Distance * size; y += size)
            {
                for (int background = 0; background <= 1; background++)
                {
                    Vector3Int key = new Vector3Int(x, y, background);
                    if (!chunks.ContainsKey(key))
                    {
                        GameObject prefab = background == 0 ? ChunkPrefab : BackgroundChunkPrefab;
                        chunks.Add(key, Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity, transform).GetComponent<Chunk>());
                    }
                }
            }
        }
    }
}

using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Parallel arrays set in the scene, one entry per tile: index 0 stone, 1 grass, 2 down-grass, 3 and
/// up ores, which Generation places by their depth range and noise.
/// </summary>
public class TileInformation : MonoBehaviour
{
    public Tile[] tile;
    public float[] depthMin;
    public float[] depthMax;
    public float[] perlinSpeed;
    public float[] perlinLevel;
}

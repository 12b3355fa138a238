using System.Collections.Generic;

/// <summary>
/// Serializable copy of a chunk's tiles, trees and items, or of a world's seed.
/// </summary>
[System.Serializable]
public class MapData
{
    public List<int> TilesToSave;
    public List<float> TreesToSave;
    public List<float> ItemsToSave;
    public int seed;

    public MapData(Chunk chunk)
    {
        TilesToSave = chunk.TilesToSave;
        TreesToSave = chunk.TreesToSave;
        ItemsToSave = chunk.ItemsToSave;
    }

    public MapData(Generation generation)
    {
        seed = generation.seed;
    }
}

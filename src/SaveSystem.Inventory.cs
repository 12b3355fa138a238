using UnityEngine;

/// <summary>
/// The hotbar of save slot n, in hudData.&lt;n&gt; under persistentDataPath.
/// </summary>
public static partial class SaveSystem
{
    public static void SaveInventory(Inventory inventory, string n)
    {
        Write(Application.persistentDataPath + "/hudData." + n, new InventoryData(inventory));
    }

    public static InventoryData LoadInventory(string n)
    {
        return (InventoryData)Read(Application.persistentDataPath + "/hudData." + n);
    }
}

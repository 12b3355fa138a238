using UnityEngine;

/// <summary>
/// The hotbar of save slot n, in hudData.&lt;n&gt; under persistentDataPath.
/// </summary>
public static class SaveSystem1
{
    public static void SaveInventory(Inventory inventory, string n)
    {
        SaveSystem.Write(Application.persistentDataPath + "/hudData." + n, new InventoryData(inventory));
    }

    public static InventoryData LoadInventory(string n)
    {
        return (InventoryData)SaveSystem.Read(Application.persistentDataPath + "/hudData." + n);
    }
}

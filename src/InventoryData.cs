/*
 * Serializable holder for an Inventory's slot codes and counts, taken from both of its lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventoryData
{
    public List<string> Slots = new List<string>();
    public List<int> ItemNumber = new List<int>();
    public InventoryData (Inventory inventory)
    {
        Slots = inventory.Slots;
        ItemNumber = inventory.ItemNumber;
    }
}

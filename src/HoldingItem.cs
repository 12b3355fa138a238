using System;
using System.Collections.Generic;
using UnityEngine;

//script holds all the items that may be held (the gameObjects that are copys of original items)
public class HoldingItem : MonoBehaviour
{
    public Inventory i;
    public ItemRegistry ir;
    public List<GameObject> HoldingItems = new List<GameObject>();

    private void Start()
    {

    }

    void clearItems() //clears any items that may be being displayed so items dont overlap
    {
        for (int i = 0; i < HoldingItems.Count; i++)
        {
            HoldingItems[i].SetActive(false);
        }
        
    }
    
    public void changeHoldedItem()
    {
        clearItems();
        // currentItem is a type digit followed by the index digits, the same scheme used for saved
        // items.
        char BlockType = i.currentItem[0]; //gets what type the current item is (i.e tool or block)
        int Num = Convert.ToInt32(i.currentItem.Substring(1));
        // Shows every held object whose sprite matches the registry entry for the slot.
        for (int i = 0; i < HoldingItems.Count; i++) //loops through al holding items to see which one is the one on the slot
        {
            if (BlockType == '1' )
            {
                if (ir.Blocks[Num].GetComponent<SpriteRenderer>().sprite == HoldingItems[i].GetComponent<SpriteRenderer>().sprite)
                {
                    HoldingItems[i].SetActive(true);
                }
            }
            else if (BlockType == '2')
            {
                if (ir.Tools[Num].GetComponent<SpriteRenderer>().sprite == HoldingItems[i].GetComponent<SpriteRenderer>().sprite)
                {
                    HoldingItems[i].SetActive(true);
                }
            }
            else if (BlockType == '3')
            {
                if (ir.Items[Num].GetComponent<SpriteRenderer>().sprite == HoldingItems[i].GetComponent<SpriteRenderer>().sprite)
                {
                    HoldingItems[i].SetActive(true);
                }
            }
        }
    }
}

/*
 * Keeps an eight-entry hotbar, seven slots plus an armor slot, as two parallel lists of item codes
 * and counts, draws it onto UI buttons and saves it to the active save slot. SlotButton(x) selects
 * slot x, drops one item on a quick repeat click, and, after the left button has been held over
 * half a second, lifts the stack (or half of it with LeftShift) onto MouseSlot, which then follows
 * the cursor. While a stack is carried, selecting another slot swaps, merges up to 30 or places
 * it, and releasing the right button returns it or drops it. ItemsSprite turns a code into a
 * registry sprite, and GetCurrentItem turns the selected slot's sprite back into a code. Any
 * change to Slots or ItemNumber must be followed by UpdateSlots, which clears emptied slots,
 * refreshes the UI and saves.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System;
using System.IO;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Each entry is a code: first digit picks the registry array (1 Blocks, 2 Tools, 3 Items), the
    /// digits after it are the index.
    /// </summary>
    [HideInInspector]
    public List<string> Slots = new List<string>();


    /// <summary>
    /// Count for each slot, matched to Slots by index; a count of 0 or less makes UpdateSlots reset
    /// that slot to the empty code.
    /// </summary>
    [HideInInspector]
    public List<int> ItemNumber = new List<int>();
    /// <summary>
    /// UI objects by slot index: 0 to 6 are Slot1 to Slot7, 7 is AmorSlot.
    /// </summary>
    private List<GameObject> GameObjects = new List<GameObject>();
    
    public ProceduralGeneration pr;
    public BlockPlacement bp;
    public HoldingItem hi;
    public ItemRegistry ir;

    public GameObject Slot1;
    public GameObject Slot2;
    public GameObject Slot3;
    public GameObject Slot4;
    public GameObject Slot5;
    public GameObject Slot6;
    public GameObject Slot7;
    public GameObject AmorSlot;
    /// <summary>
    /// Image that follows the cursor while a stack is carried; its first child holds the count
    /// label, which Follow reads back as the carried count.
    /// </summary>
    public GameObject MouseSlot;

    public GameObject ItemsRoot;


    /// <summary>
    /// True while a stack is carried; Update then moves MouseSlot each frame.
    /// </summary>
    [HideInInspector]
    public bool follow;

    /// <summary>
    /// Set by AddItem and left true when no slot could take the item; ItemHandler reads it after
    /// adding.
    /// </summary>
    [HideInInspector]
    public bool full;

    [HideInInspector]
    public string currentItem;
    
    [HideInInspector]
    public int currentPosition;
    
    /// <summary>
    /// Seconds the left mouse button has been held, kept by MousePressed; SlotButton lifts a stack
    /// only above 0.5.
    /// </summary>
    private float timer;
    private bool doubleClick;
    private bool startTimer;
    private bool swaped;
    /// <summary>
    /// Seconds since an occupied slot was clicked; it grows only while doubleClick is set, and
    /// under 0.2 on the same slot counts as a double click.
    /// </summary>
    private float Clicktimer;

    /// <summary>
    /// Code of the carried item; preSpritePosition is the slot it came from and preItemNumber is
    /// how many are carried.
    /// </summary>
    private string followSpritePosition;
    private int preSpritePosition;
    private int preItemNumber;
    /// <summary>
    /// Last occupied slot clicked, or -1, used to spot a double click on the same slot.
    /// </summary>
    private int preSlot;

    /// <summary>
    /// Active save slot; only 1, 2 and 3 make SaveInventory and LoadInventory touch a file.
    /// </summary>
    private int newGame;

    private string nothing;










    // Start is called before the first frame update
    void Start()
    {
        // Empty-slot code; it resolves to Items[0] in ItemsSprite, so that registry entry is what
        // an empty slot shows.
        nothing = "30";
        newGame = 0;
        newGame = Load.NewGame;
        preSlot = -1;
        
        GameObjects.Insert(0, Slot1);
        GameObjects.Insert(1, Slot2);
        GameObjects.Insert(2, Slot3);
        GameObjects.Insert(3, Slot4);
        GameObjects.Insert(4, Slot5);
        GameObjects.Insert(5, Slot6);
        GameObjects.Insert(6, Slot7);
        GameObjects.Insert(7, AmorSlot);

        // Starting counts, paired by index with the codes below; e.g. index 4 gets 1000 of "20",
        // which is Tools[0], and index 0 gets 0, so UpdateSlots shows it as empty.
        ItemNumber.Insert(0, 0);
        ItemNumber.Insert(1, 4);
        ItemNumber.Insert(2, 8);
        ItemNumber.Insert(3, 3);
        ItemNumber.Insert(4, 1000);
        ItemNumber.Insert(5, 10);
        ItemNumber.Insert(6, 10);
        ItemNumber.Insert(7, 20);

        Slots.Insert(0, nothing);
        Slots.Insert(1, "11");
        Slots.Insert(2, "12");
        Slots.Insert(3, "13");
        Slots.Insert(4, "20");
        Slots.Insert(5, "21");
        Slots.Insert(6, "22");
        Slots.Insert(7, "10");

        // A saved hotbar for the active save slot replaces the starting contents; UpdateSlots then
        // saves what is shown.
        LoadInventory();
        UpdateSlots();
        
        // Gives every slot button the same selected tint.
        for (int i = 0; i < GameObjects.Count; i++)
        {
            UnityEngine.UI.ColorBlock cb = GameObjects[i].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
            cb.selectedColor = new Color (0.5f, 0.5f, 3);
            GameObjects[i].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb;
        }
        // currentPosition is still 0 here, so slot 0 decides the first held item.
        currentItem = GetCurrentItem();

        // Called only after currentItem is set, as at the other places that change the selection.
        hi.changeHoldedItem();
    }

    // Update is called once per frame
    void Update()
    {  
        // Runs every frame so the held-time timer checked by SlotButton stays current.
        MousePressed();
        
        if(follow == true)
        {
            Follow();
        }
        if(doubleClick == true)
        {
            Clicktimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Finds the selected slot's code by comparing its sprite with each registry entry, Blocks
    /// first, then Tools, then Items, returning the first match; an empty slot shows Items[0], so
    /// it yields "30" unless a Block or Tool uses that same sprite.
    /// </summary>
    private string GetCurrentItem()
    {
        for(int i = 0; i < ir.Blocks.Length; i++)
        {
            if(ir.Blocks[i].GetComponent<SpriteRenderer>().sprite == ItemsSprite(Slots[currentPosition]))
            {
                // Example: Blocks[2] gives "12", Blocks[10] gives "110".
                return "1" + i;
            }
        }
        for(int i = 0; i < ir.Tools.Length; i++)
        {
            if(ir.Tools[i].GetComponent<SpriteRenderer>().sprite == ItemsSprite(Slots[currentPosition]))
            {
                return "2" + i;
            }
        }
        for(int i = 0; i < ir.Items.Length; i++)
        {
            if(ir.Items[i].GetComponent<SpriteRenderer>().sprite == ItemsSprite(Slots[currentPosition]))
            {
                return "3" + i;
            }
        }

        // Reached only when no registry entry uses the slot's sprite.
        return nothing;
    }

    /// <summary>
    /// Redraws all eight slots from the two lists; a slot with count 0 or less is reset to the
    /// empty code with its label hidden, and if it is the selected one, currentItem is cleared and
    /// HoldingItem told.
    /// </summary>
    public void UpdateSlots()
    {   
        for(int i = 0; i < GameObjects.Count; i++)
        {
            if(ItemNumber[i] > 0)
            {
                GameObjects[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ItemsSprite(Slots[i]);
                // Child path: button, icon Image, label holder, then its TextMeshProUGUI.
                GameObjects[i].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[i] + "";
                GameObjects[i].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                Slots[i] = nothing;
                GameObjects[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = ItemsSprite(nothing);
                GameObjects[i].gameObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
                if(currentPosition == i)
                {
                    currentItem = nothing;
                    hi.changeHoldedItem();
                }
            }
        }
        // Saves on each redraw, so every change that ends here is written when a save slot is
        // active.
        SaveInventory();
    }
    
    /// <summary>
    /// Steps run in this order: highlight, double-click drop, selection, placing a carried stack,
    /// then lifting one; the lift at the end runs only if nothing is carried once the placing step
    /// is done.
    /// </summary>
    public void SlotButton(int x)
    {
        currentPosition = x;
        UnityEngine.UI.ColorBlock cb;
        // Every button goes black first, so only slot x keeps the highlight set below.
        for(int i = 0; i < GameObjects.Count; i++)
        {
            UnityEngine.UI.ColorBlock cb2 = GameObjects[i].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
            cb2.normalColor = new Color (0, 0, 0);
            GameObjects[i].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb2;
        }
            cb = GameObjects[x].gameObject.transform.GetChild(0).GetComponent<Button>().colors;
            cb.normalColor = new Color (0.5f, 0.5f, 3);
            GameObjects[x].gameObject.transform.GetChild(0).GetComponent<Button>().colors = cb;
        swaped = false;
        doubleClick = true;
        // Double clicks are tracked only on occupied slots.
        if (Slots[x] != nothing)
        { 
        // Same slot again within 0.2 seconds: one item is dropped into the world and tracking
        // resets.
        if(x == preSlot && Clicktimer < 0.2f)
        {
            DropItem(x);
            preSlot = -1;
            doubleClick = false;
            Clicktimer = 0;
        }
        else if(x != preSlot)
        {
               // A different slot starts a new click window from zero.
               preSlot = x;
               Clicktimer = 0;
        }
        else if(Clicktimer > 0.5f)
        {
            // Same slot after more than 0.5 seconds: the count stops and restarts.
            doubleClick = false;
            Clicktimer = 0; 
        }
        }
        // Taken from the slot as it is before any carried stack is put into it.
        currentItem = GetCurrentItem();
        hi.changeHoldedItem();

        if (follow == true)
        {
            bool dontfollow = false;
            if (followSpritePosition != nothing)
            {
                // A different item in the slot swaps places with the carried stack; swaped makes a
                // right-button release drop the new carried stack rather than return it.
                if(Slots[x] != nothing && Slots[x] != followSpritePosition)
                {
                    
                    swaped = true;
                    MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);

                    MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[x] + "";
                

                    follow = true;

                    var slotItem = Slots[x];
                    var slotNumber = ItemNumber[x];

                    Slots[x] = followSpritePosition;
                    ItemNumber[x] = preItemNumber;

                    followSpritePosition = slotItem;
                    preItemNumber = slotNumber;
                }
            else{
                if(Slots[x] == followSpritePosition)
                {
                    int k = 0;
                    int counter = 0;
                    // Combined total under 30 merges at once; e.g. 12 in the slot plus 10 carried
                    // gives 22 and clears the mouse.
                    if(ItemNumber[x] + preItemNumber < 30)
                    {   
                        dontfollow = true;
                        ItemNumber[x] += preItemNumber;

                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
                        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    }
                    else{

                        // Otherwise items move one at a time while the slot stays at 30 or less;
                        // because counter grows with each add, the test works out to current count
                        // plus one under 31.
                        for(int i = 1; i <= preItemNumber; i++)
                        {
                            dontfollow = false;
                            k = i;

                            if(ItemNumber[x] + i - counter < 31)
                            {

                                ItemNumber[x] += 1;
                                counter++;
                                // Redraws and saves after each single item moved.
                                UpdateSlots();
                                if(i >= preItemNumber)
                                {
                                    MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
                                    MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                                    dontfollow = true;
                                }
                                else
                                {
                                    follow = true;
                                    dontfollow = false;
                                    MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = (preItemNumber - counter) + "";
                                }
                            }
                        }

                        if(dontfollow == false)
                        {
                            // k ends at the carried count, so the remainder stays on the mouse;
                            // e.g. 25 in the slot and 10 carried moves 5, leaving 30 and 5
                            // carried.
                            preItemNumber = k - counter;
                        }
                    }
                }
                else{
                    // Here the slot is empty, so it takes the whole carried stack.
                    dontfollow = true;
                    Debug.Log("DIFFERENT SPRITE");
                    ItemNumber[x] += preItemNumber;
                        MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
                        MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }


                // The slot takes the carried code after a merge or a place into an empty slot.
                Slots[x] = followSpritePosition;
                }
                UpdateSlots();
            }
            
            // dontfollow false, as after a swap or a partial merge, keeps the stack on the mouse.
            if(dontfollow == true)
            {
                Debug.Log("Dont Follow");
                follow = false;
            }
            else
            {
                Debug.Log("Follow");
                follow = true;
            }
            
        }

        // Lifting needs the left button held over 0.5 seconds, nothing carried and a nonzero
        // count.
        if (timer > 0.5f && follow == false && ItemNumber[x] != 0)
        {
            if(Input.GetKey(KeyCode.LeftShift) == true)
            {
                    followSpritePosition = Slots[x];
                    preSpritePosition = x;

                // Integer division; e.g. 7 lifts 3 and leaves 4, while a count of 1 lifts 0, so
                // nothing is carried.
                int leftover = ItemNumber[x] / 2;

                preItemNumber = leftover;
                follow = true;
                
                if(preItemNumber < 1)
                {
                    MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
                    follow = false;
                    Debug.Log("000000");
                }
                else
                {
                    MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);
                    MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                }
                MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = preItemNumber + "";

                ItemNumber[x] -= leftover;
                UpdateSlots();
                    // Skips the full lift below.
                    return;
            }
            // Full lift: the whole stack moves to the mouse and the source slot is emptied.
            followSpritePosition = Slots[x];
            preSpritePosition = x;
            preItemNumber = ItemNumber[x];
            follow = true;

            MouseSlot.GetComponent<Image>().sprite = ItemsSprite(Slots[x]);
            MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(true);


            MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = ItemNumber[x] + "";

            Slots[x] = nothing;
            ItemNumber[x] = 0;

            
            UpdateSlots();
        }
    }

    /// <summary>
    /// Splits a code into its class digit and index; e.g. "110" is Blocks[10], and a class other
    /// than 1, 2 or 3 gives Items[0]'s sprite. An index outside its array throws.
    /// </summary>
    public Sprite ItemsSprite(string x)
    {
        char theClass = x[0];
        // The digits after the class are the index, e.g. "110" is Blocks[10].
        int position = Convert.ToInt32(x.Substring(1));
        
        switch(theClass)
        {
            case '1' :
                return ir.Blocks[position].GetComponent<SpriteRenderer>().sprite;
            case '2' :
                return ir.Tools[position].GetComponent<SpriteRenderer>().sprite;
            case '3' :
                return ir.Items[position].GetComponent<SpriteRenderer>().sprite;
                
        }
        return ir.Items[0].GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// timer counts up while the left button is down and goes back to 0 on release, so SlotButton's
    /// 0.5 check sees only the current press.
    /// </summary>
    void MousePressed()
    {
        if(Input.GetMouseButtonDown(0))
        {
            startTimer = true;
        }

        if(Input.GetMouseButtonUp(0))
        {
            startTimer = false;
            timer = 0;

        }

        if(startTimer == true)
        {
        timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Adds one item: first to the lowest-index slot with the same code and fewer than 30, else to
    /// the first empty slot with a count of 1, the armor slot included; setting the loop index to 8
    /// ends the search. When neither exists, nothing changes and full stays true.
    /// </summary>
    public void AddItem(string i)
    {
        full = true;
        bool added = false;
        for(int a = 0; a <= 7; a++)
        {
            if(Slots[a] == i && ItemNumber[a] < 30)
            {
                ItemNumber[a]++;
                Slots[a] = i;
                UpdateSlots();
                a = 8;
                full = false;
                added = true;
            }
        }
        if(added == false)
        {
        for(int b = 0; b <= 7; b++)
            {
                if(Slots[b] == nothing)
                {
                    ItemNumber[b] = 1;
                    Slots[b] = i;
                    UpdateSlots();
                    b = 8;
                    full = false;
                }
            }            
        }
    }

    /// <summary>
    /// Takes one from slot x and spawns that registry object at the player's position.
    /// </summary>
    void DropItem(int x)
    {
        if(ItemNumber[x] > 0)
        {
        ItemNumber[x]--;
        string p = Slots[x];
        
        char theClass = p[0];
        string position = p.Substring(1);
        
        Drop(theClass, position);
        
        UpdateSlots();
        hi.changeHoldedItem();
        }
    }

    /// <summary>
    /// Spawns one world object per carried item, then clears the mouse and the carried state.
    /// </summary>
    void DropMouseItem()
    {
        Debug.Log(preSpritePosition);
            for(int i = 0; i < preItemNumber; i++)
            {
                string p = followSpritePosition;
                char theClass = p[0];
                string position = p.Substring(1);
                Drop(theClass, position);
            }
            follow = false;
            MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
            MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);

            MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text = "0";
            
            // Only the carried stack is cleared; what a half pickup left in the source slot stays.
            preItemNumber = 0;
            followSpritePosition = nothing;
            currentItem = nothing;
            
            UpdateSlots();
            hi.changeHoldedItem();
    }
    /// <summary>
    /// The class character picks the array and pos is its index; other characters spawn nothing.
    /// Spawned objects go under ItemsRoot.
    /// </summary>
    void Drop(char Class, string pos)
    {
        
        int position = Convert.ToInt32(pos);
        
        switch(Class)
        {
            case '1':
                Instantiate(ir.Blocks[position], bp.PlayerPos, transform.rotation, ItemsRoot.transform);
                break;
            case '2':
                Instantiate(ir.Tools[position], bp.PlayerPos, transform.rotation, ItemsRoot.transform);
                break;
            case '3':
                Instantiate(ir.Items[position], bp.PlayerPos, transform.rotation, ItemsRoot.transform);
                break;
        }
    }


    /// <summary>
    /// MouseSlot sits 50 pixels above the cursor in screen space.
    /// </summary>
    void Follow()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y + 50, 0);
        MouseSlot.transform.position = mousePos;
        if(Input.GetMouseButtonUp(1))
        {
            // After a swap the carried stack came from a slot other than preSpritePosition, so it
            // is dropped in the world rather than returned.
            if(swaped == true)
            {
                DropMouseItem();
                swaped = false;  
            }
            else
            {
            MouseSlot.GetComponent<Image>().sprite = ItemsSprite(nothing);
            MouseSlot.gameObject.transform.GetChild(0).gameObject.SetActive(false);

            // The carried stack goes back to its source slot, joining what a half pickup left there,
            // using the number on the mouse label, so that label must always match the carried count.
            Slots[preSpritePosition] = followSpritePosition;
            string UpdateNumber = MouseSlot.gameObject.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text;
            ItemNumber[preSpritePosition] += Convert.ToInt32(UpdateNumber);

            follow = false;
            UpdateSlots();
            hi.changeHoldedItem();
            }
        }
    }

    /// <summary>
    /// The save slot passed to SaveSystem matches newGame.
    /// </summary>
    public void SaveInventory()
    {
        
        if(newGame == 1)
        {
            SaveSystem.SaveInventory(this, "1");        
        }
        else if(newGame == 2)
        {
            SaveSystem.SaveInventory(this, "2"); 
        }
        else if(newGame == 3)
        {
            SaveSystem.SaveInventory(this, "3");
        }
        
    }
    /// <summary>
    /// Loads only the active save slot, and only if its hudData file exists in persistentDataPath,
    /// assigning the loaded lists in place of the starting ones; the other methods index eight
    /// entries, so a loaded list must hold eight.
    /// </summary>
    public void LoadInventory()
    {

        string path1Data = Application.persistentDataPath + "/hudData" + "." + "1" ;
        string path2Data = Application.persistentDataPath + "/hudData" + "." + "2" ;
        string path3Data = Application.persistentDataPath + "/hudData" + "." + "3" ;
        
            if(newGame == 1 && File.Exists(path1Data))
            {
                InventoryData data = SaveSystem.LoadInventory("1");
                Slots = data.Slots;
                ItemNumber = data.ItemNumber;
            }
            else if(newGame == 2 && File.Exists(path2Data))
            {
                InventoryData data = SaveSystem.LoadInventory("2");
                Slots = data.Slots;
                ItemNumber = data.ItemNumber;
            }
            else if(newGame == 3 && File.Exists(path3Data))
            {
                InventoryData data = SaveSystem.LoadInventory("3");
                Slots = data.Slots;
                ItemNumber = data.ItemNumber;
            }
    }
}

/*
 * Works the hotbar through slot clicks, mouse and shift input and engine frames, checking slot
 * codes, counts, sprites, objects dropped under ItemsRoot and the per-slot save. A code's first
 * digit picks the registry list (1 blocks, 2 tools, 3 items) and the rest the index; "30" with
 * count 0 is an empty slot.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HotbarTests : Play
{
    readonly Inventory inv;
    readonly ItemRegistry ir;

    public HotbarTests()
    {
        StartGame(1);
        inv = One<Inventory>();
        ir = One<ItemRegistry>();
    }

    static Sprite SpriteOf(GameObject gameObject) => gameObject.GetComponent<SpriteRenderer>().sprite;

    /// <summary>
    /// Index 7 is AmorSlot; each result is the slot's first child, the button holding the image and
    /// count label.
    /// </summary>
    Transform SlotButton(int slot) => new[] { inv.Slot1, inv.Slot2, inv.Slot3, inv.Slot4, inv.Slot5, inv.Slot6, inv.Slot7, inv.AmorSlot }[slot].transform.GetChild(0);

    static Transform[] Dropped() => GameObject.FindGameObjectWithTag("ItemsRoot").transform.Cast<Transform>().ToArray();

    string MouseCount() => inv.MouseSlot.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Holding the left button 31 frames before the click long-presses the slot so its stack
    /// follows the mouse, or half of it with shift.
    /// </summary>
    void Hold(int slot, bool shift = false)
    {
        Input.SetKey(KeyCode.LeftShift, shift);
        Input.SetMouseButton(0, true);
        Engine.Frame(31);
        inv.SlotButton(slot);
        Input.SetMouseButton(0, false);
        Input.SetKey(KeyCode.LeftShift, false);
        Engine.Frame();
    }

    void ReleaseRight()
    {
        Input.SetMouseButton(1, false);
        Engine.Frame();
    }

    [Fact]
    public void HotbarShowsAndSavesItsContentsAndStartsFromTheSave()
    {
        Assert.Equal(new[] { "30", "11", "12", "13", "20", "21", "22", "10" }, inv.Slots);
        Transform image = SlotButton(1).GetChild(0);
        Assert.Equal(SpriteOf(ir.Blocks[1]), image.GetComponent<Image>().sprite);
        Assert.Equal("4", image.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.True(image.GetChild(0).gameObject.activeSelf);
        Transform empty = SlotButton(0).GetChild(0);
        Assert.Equal(SpriteOf(ir.Items[0]), empty.GetComponent<Image>().sprite);
        Assert.False(empty.GetChild(0).gameObject.activeSelf);
        Assert.Equal(inv.ItemNumber, SaveSystem.LoadInventory("1").ItemNumber);

        inv.SlotButton(1);
        inv.SlotButton(1); // drops one, and saves
        StartGame(1);
        Assert.Equal(3, One<Inventory>().ItemNumber[1]);

        // With the slot number set to 0, running the game scene writes no hudData.0; only slot 1's
        // file exists.
        Load.NewGame = 0;
        SceneManager.LoadScene(Scenes.Game);
        Engine.Frame(2);
        Assert.Equal(new[] { "hudData.1" }, System.IO.Directory.GetFiles(saves, "hudData*").Select(System.IO.Path.GetFileName));
    }

    [Fact]
    public void SlotButtonSelectsHighlightsAndShowsTheHeldItem()
    {
        inv.SlotButton(4);
        Assert.Equal("20", inv.currentItem);
        // The chosen button turns (0.5, 0.5, 3) while others stay black, and code "20" makes
        // Tools[0] the one shown held item.
        Assert.Equal(new Color(0.5f, 0.5f, 3), SlotButton(4).GetComponent<Button>().colors.normalColor);
        Assert.Equal(new Color(0, 0, 0), SlotButton(1).GetComponent<Button>().colors.normalColor);
        HoldingItem hi = One<HoldingItem>();
        Assert.Equal(new[] { SpriteOf(ir.Tools[0]) }, hi.HoldingItems.Where(h => h.activeSelf).Select(SpriteOf));
    }

    [Fact]
    public void DoubleClickDropsOneItemAtThePlayer()
    {
        // The slot-1 click sixty frames earlier pairs with nothing; only the two slot-2 clicks
        // five frames apart drop one item, at the player's (8, 24).
        inv.SlotButton(1);
        Engine.Frame(60);
        inv.SlotButton(2);
        Engine.Frame(5);
        inv.SlotButton(2);
        Assert.Equal(7, inv.ItemNumber[2]);
        Transform item = Assert.Single(Dropped());
        Assert.Equal(new Vector3(8, 24, 0), item.position);
        Assert.Equal(SpriteOf(ir.Blocks[2]), SpriteOf(item.gameObject));
    }

    [Fact]
    public void CarriedStacksArePutMergedReturnedAndSwapped()
    {
        // Carrying slot 1's four leaves "30" and 0 behind; clicking empty slot 0 puts all four
        // there.
        Hold(1);
        Assert.Equal((true, "30", 0, "4"), (inv.follow, inv.Slots[1], inv.ItemNumber[1], MouseCount()));
        inv.SlotButton(0);
        Assert.Equal((false, "11", 4), (inv.follow, inv.Slots[0], inv.ItemNumber[0]));

        // Shift takes half of slot 2's 8, and releasing the right button returns the carried 4.
        Hold(2, shift: true);
        Assert.Equal((true, 4, "4"), (inv.follow, inv.ItemNumber[2], MouseCount()));
        ReleaseRight();
        Assert.Equal((false, 8), (inv.follow, inv.ItemNumber[2]));

        // Slot 7 holds 20: 25 plus 20 caps at 30 in slot 3, the mouse keeps 15 and the release
        // puts them back in slot 7.
        inv.Slots[3] = "10";
        inv.ItemNumber[3] = 25;
        Hold(7);
        inv.SlotButton(3);
        Assert.Equal((true, 30, "15"), (inv.follow, inv.ItemNumber[3], MouseCount()));
        ReleaseRight();
        Assert.Equal(("10", 15), (inv.Slots[7], inv.ItemNumber[7]));

        // The 5 carried from slot 5 swap with slot 6's ten "22"; with slot 5 still holding "21",
        // releasing leaves those ten as dropped objects.
        Hold(5, shift: true);
        inv.SlotButton(6);
        Assert.Equal(("21", 5, "10"), (inv.Slots[6], inv.ItemNumber[6], MouseCount()));
        ReleaseRight();
        Assert.Equal(10, Dropped().Count(d => SpriteOf(d.gameObject) == SpriteOf(ir.Tools[2])));
        Assert.Equal((false, 5), (inv.follow, inv.ItemNumber[5]));
    }

    [Fact]
    public void PlayerPicksUpItemsWhileTheHotbarHasRoom()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        GameObject item = Drop(ir.Blocks[0], 8, 24);
        Engine.Frame();
        // One contact just after the drop still leaves the item there 30 frames on; two contacts
        // in one frame then add only one, slot 7's 20 becoming 21.
        item.SendMessage("OnCollisionStay2D", new Collision2D(player));
        Engine.Frame(30);
        Assert.False(item == null);
        item.SendMessage("OnCollisionStay2D", new Collision2D(player));
        item.SendMessage("OnCollisionStay2D", new Collision2D(player)); // a second physics step in the frame
        Engine.Frame();
        Assert.True(item == null);
        Assert.Equal(21, inv.ItemNumber[7]);

        inv.Slots[0] = "13"; // no empty slot is left
        inv.ItemNumber[0] = 1;
        // No empty slot and no stack of "31" is left, so the stick stays in the world and full is
        // set.
        GameObject stick = Drop(ir.Items[1], 8, 24);
        Engine.Frame(31);
        stick.SendMessage("OnCollisionStay2D", new Collision2D(player));
        Engine.Frame();
        Assert.True(inv.full);
        Assert.False(stick == null);

        // An item at y -201 is gone within a frame.
        GameObject fallen = Drop(ir.Blocks[1], 8, -201);
        Engine.Frame();
        Assert.True(fallen == null);
    }

    [Fact]
    public void AddItemJoinsAStackUnderThirtyBeforeTheFirstEmptySlot()
    {
        // Slot 3 already holds three "13", so one joins it; at 30 the next goes to the first empty
        // slot, 0.
        inv.AddItem("13");
        Assert.Equal(("13", 4), (inv.Slots[3], inv.ItemNumber[3]));
        inv.ItemNumber[3] = 30;
        inv.AddItem("13");
        Assert.Equal(("13", 1, 30, false), (inv.Slots[0], inv.ItemNumber[0], inv.ItemNumber[3], inv.full));
    }

    [Fact]
    public void SlotCodesNameTheRegistryEntry()
    {
        // "92" has no list of its own and shows Items[0], like the empty code "30".
        Assert.Equal(SpriteOf(ir.Blocks[2]), inv.ItemsSprite("12"));
        Assert.Equal(SpriteOf(ir.Tools[1]), inv.ItemsSprite("21"));
        Assert.Equal(SpriteOf(ir.Items[1]), inv.ItemsSprite("31"));
        Assert.Equal(SpriteOf(ir.Items[0]), inv.ItemsSprite("30"));
        Assert.Equal(SpriteOf(ir.Items[0]), inv.ItemsSprite("92"));

        ir.Blocks = Enumerable.Repeat(ir.Blocks[0], 10).Append(ir.Blocks[3]).ToArray(); // Blocks[10] is wood
        // The code "110" reads as list 1, index 10, both when dropped and when held.
        inv.Slots[0] = "110";
        inv.ItemNumber[0] = 2;
        inv.SlotButton(0);
        inv.SlotButton(0); // drops one
        Engine.Frame();
        Assert.Equal(SpriteOf(ir.Blocks[10]), SpriteOf(Assert.Single(Dropped()).gameObject));
        Assert.Equal(new[] { SpriteOf(ir.Blocks[10]) }, One<HoldingItem>().HoldingItems.Where(h => h.activeSelf).Select(SpriteOf));
    }
}

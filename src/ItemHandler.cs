/*
 * Lets a world item be picked up by touching the player. For its first half second it cannot be
 * picked up; after that, while it touches an object tagged Player, its sprite is compared with
 * every registry entry, and each match calls Inventory.AddItem with that entry's code. It destroys
 * itself when the inventory is not full after adding, and also once it falls below a height of
 * -200.
 */
using UnityEngine;


public class ItemHandler : MonoBehaviour
{   

    public Inventory inventory;
    public ItemRegistry ir;

    public GameObject Player;

    /// <summary>
    /// Seconds since Start; pickup is blocked until this passes 0.5.
    /// </summary>
    private float droppedTimer;
    private bool dropped;
    // Start is called before the first frame update
    void Start()
    {
        dropped = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(dropped == true)
        {
            droppedTimer += Time.deltaTime;
            if(droppedTimer > 0.5f)
            {
                dropped = false;
            }
        }

        if(transform.position.y < -200)
        {
            Destroy(gameObject);
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player" && dropped == false)
        {

            // Codes are built as in Inventory: class digit followed by the array index.
            for(int i = 0; i < ir.Blocks.Length; i++)
            {
                if(gameObject.GetComponent<SpriteRenderer>().sprite == ir.Blocks[i].GetComponent<SpriteRenderer>().sprite)
                {
                    inventory.AddItem("1" + i);
                }
            }
            for(int i = 0; i < ir.Tools.Length; i++)
            {
                if(gameObject.GetComponent<SpriteRenderer>().sprite == ir.Tools[i].GetComponent<SpriteRenderer>().sprite)
                {
                    inventory.AddItem("2" + i);
                }
            }
            for(int i = 0; i < ir.Items.Length; i++)
            {
                if(gameObject.GetComponent<SpriteRenderer>().sprite == ir.Items[i].GetComponent<SpriteRenderer>().sprite)
                {
                    inventory.AddItem("3" + i);
                }
            }
            // full reflects only the last AddItem call made above.
            if(inventory.full == false)
            {
                Destroy(gameObject);
                // The destroy waits for the end of the frame; this keeps the frame's other physics
                // steps from adding the item again.
                dropped = true;
            }
        }
    }
}

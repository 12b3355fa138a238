/*
 * Drives a ground enemy that wanders until the player enters its trigger, then walks toward the
 * player's x position and jumps when a tile blocks its way. Update chooses the direction and
 * checks the tilemap cell ahead, and FixedUpdate turns that direction times speed into horizontal
 * rigidbody velocity and refreshes the grounded flag. Tilemap lookups subtract pr.MapPosition from
 * world positions. Speed and Idle are coroutines that start themselves again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemyScript : MonoBehaviour
{
    public ProceduralGeneration pr;
    public Transform groundCheck;
    public LayerMask whatIsGround;
    public float checkRadius;
    public float jumpForce;
    public GameObject Player;
    public Tilemap Map;
    private Rigidbody2D rb;
    private bool isGrounded;
    private float moveInput;
    private bool PlayerEntered;
    private int jumpCount;
    private float speed;
    private Vector3 Pos;
    private Vector3 prePos;
    private bool idling;

    void Start()
    {
        // The int overload excludes the maximum, so this gives 0 to 5. An enemy can start at speed
        // 0 and stand still until Speed first fires four seconds later.
        speed = UnityEngine.Random.Range(0, 6);
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(Speed());
    }

    void FixedUpdate()
    {
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, checkRadius, whatIsGround);
        rb.velocity = new Vector2(moveInput * speed, rb.velocity.y);
    }

    void Update()
    {
        int frontX = 0;
        if (PlayerEntered)
        {
            Pos = transform.position;
            // Pos only updates while chasing and prePos copies it at the end of each Update, so an
            // exact match means no movement since the previous frame.
            if (prePos == Pos) // not moving so push up a little
            {
                Vector3 nudge = transform.position;
                nudge.y += 0.1f;
                transform.position = nudge;
            }

            if (Player.transform.position.x > transform.position.x) // walk towards the player
            {
                walk(1f);
            }
            else if (Player.transform.position.x < transform.position.x)
            {
                walk(-1f);
            }
            else
            {
                walk(0f);
            }

            // This looks one unit ahead and floors the result, so at x = 3.4 facing right frontX
            // is 4. With moveInput at 0, frontX stays 0.
            if (moveInput == 1f) // tile in front of the enemy
            {
                frontX = (int)Math.Floor(transform.position.x + 1f);
            }
            else if (moveInput == -1f)
            {
                frontX = (int)Math.Floor(transform.position.x - 1f);
            }
        }
        else if (!idling)
        {
            idling = true;
            StartCoroutine(Idle());
        }

        int frontY = (int)Math.Floor(transform.position.y);
        int tempMPX = Convert.ToInt32(pr.MapPosition.x);
        int tempMPY = Convert.ToInt32(pr.MapPosition.y);
        // Converts to tilemap cells by removing the map offset. For example, frontX 10 with
        // MapPosition.x 8 checks cell x 2.
        Vector3Int MapPos = new Vector3Int(frontX - tempMPX, frontY - tempMPY, 0);
        // Only a chasing enemy that walks has a cell in front of it.
        if (PlayerEntered && moveInput != 0f && Map.GetTile(MapPos) != null) // jump over the tile in front
        {
            Jump();
        }
        prePos = Pos;
    }

    void walk(float MoveInput)
    {
        moveInput = MoveInput;
    }

    void Jump()
    {
        if (isGrounded)
        {
            // This replaces the whole velocity, so horizontal motion is zero until the next
            // FixedUpdate sets it again.
            rb.velocity = Vector2.up * jumpForce;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            PlayerEntered = true;
        }
    }

    IEnumerator Speed()
    {
        yield return new WaitForSeconds(4f);
        // Re-rolls to 3, 4 or 5 every four seconds.
        speed = UnityEngine.Random.Range(3, 6);
        StartCoroutine(Speed());
    }

    IEnumerator Idle()
    {
        yield return new WaitForSeconds(2f);
        if (UnityEngine.Random.Range(0, 2) == 1) // random direction
        {
            walk(1f);
        }
        else
        {
            walk(-1f);
        }

        // Idle stops scheduling itself once the player has entered, and the chase logic in Update
        // takes over.
        if (!PlayerEntered)
        {
            StartCoroutine(Idle());
        }
    }
}

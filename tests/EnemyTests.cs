/*
 * Drives an enemy and the enemy spawner through whole frames, writing tiles straight into the
 * generated tilemap and checking velocities and positions; each test starts slot 1 with one game
 * frame.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class EnemyTests : Play
{
    public EnemyTests() => StartGame(1, 1);

    static Tilemap Map => One<ProceduralGeneration>().GetComponent<Tilemap>();

    [Fact]
    public void EnemyWandersThenChasesAndJumpsOnlyForTheTileInFront()
    {
        Map.SetTile(new Vector3Int(32, 4, 0), new Tile()); // world (0, 0): column 0
        Map.SetTile(new Vector3Int(30, 4, 0), new Tile()); // world (-2, 0): in front of x -3 going right
        GameObject enemy = UnityEngine.Object.Instantiate(One<EnemySpawning>().Enemy, new Vector3(-3, 0, 0), Quaternion.identity);
        Rigidbody2D rb = enemy.GetComponent<Rigidbody2D>();
        Engine.Frame(242);
        // After 242 frames of wandering it moves sideways at 3 to 5 without vertical speed.
        Assert.InRange(Math.Abs(rb.velocity.x), 3, 5);
        Assert.Equal(0, rb.velocity.y);

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.transform.position = new Vector3(-20, 24, 0);
        // A player to the left sends the enemy left; moving the player right turns it toward the
        // tile at (-2, 0), which gives a jump of (0, 8) with no sideways speed.
        enemy.SendMessage("OnTriggerEnter2D", player.GetComponent<BoxCollider2D>());
        Engine.Frame(2);
        Assert.True(rb.velocity.x < 0);
        Assert.Equal(0, rb.velocity.y);
        player.transform.position = new Vector3(20, 24, 0);
        Engine.Frame();
        Assert.Equal(new Vector2(0, 8), rb.velocity);
    }

    [Fact]
    public void AnEnemyAppearsEveryFiveSecondsInTheFirstEmptyCellNearThePlayer()
    {
        for (int x = 0; x < 100; x++)
        {
            Map.SetTile(new Vector3Int(x, 4, 0), new Tile());
            Map.SetTile(new Vector3Int(x, 5, 0), new Tile());
        }
        // Rows 4 and 5 are world rows 0 and 1, so the first empty cell is at y 2, within 25 of x
        // 8; the enemy's ground check sits at 1.5.
        Engine.Frame(299);
        Assert.Empty(Engine.FindAll<EnemyScript>());
        Engine.Frame();
        EnemyScript enemy = Assert.Single(Engine.FindAll<EnemyScript>());
        Assert.Equal(2, enemy.transform.position.y);
        Assert.InRange(enemy.transform.position.x, 8 - 25, 8 + 25);
        Assert.Equal(new Vector3(enemy.transform.position.x, 1.5f, 0), enemy.groundCheck.position);
        Engine.Frame(300);
        Assert.Equal(2, Engine.FindAll<EnemyScript>().Count);
    }
}

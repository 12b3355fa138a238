/*
 * Every five seconds, spawns one enemy in a random column near the player, at the lowest empty
 * tilemap cell between y 0 and 99.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EnemySpawning : MonoBehaviour
{
    public ProceduralGeneration pr;
    public GameObject Player;
    public Tilemap Map;
    public GameObject Enemy;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Spawning());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Spawning()
    {
        yield return new WaitForSeconds(5);
        int tempPX = Convert.ToInt32(Player.transform.position.x);
        int randomX;
        
        // The maximum is exclusive, so a player at x 10 gives columns -15 to 34.
        randomX = UnityEngine.Random.Range(tempPX - 25, tempPX + 25);

        // Setting i to 100 stops the scan at the first empty cell. If all 100 cells are filled,
        // nothing spawns this round.
        for (int i = 0; i < 100; i++)
		{
            int tempMPX = Convert.ToInt32(pr.MapPosition.x);
            int tempMPY = Convert.ToInt32(pr.MapPosition.y);
            Vector3Int MapPos = new Vector3Int(randomX - tempMPX, i - tempMPY, 0);
            Vector3Int RealPos = new Vector3Int(randomX, i, 0);
            if (Map.GetTile(MapPos) == null)
			{
                Debug.Log(RealPos);
                Instantiate(Enemy, RealPos, transform.rotation);
                i = 100;
			}
		}
        StartCoroutine(Spawning());
    }
}

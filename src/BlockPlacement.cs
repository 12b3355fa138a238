using UnityEngine;

/// <summary>
/// Keeps PlayerPos at the player's position; items dropped from the hotbar appear there.
/// </summary>
public class BlockPlacement : MonoBehaviour
{
    public GameObject Player;
    [HideInInspector] public Vector3 PlayerPos;

    void Update()
    {
        PlayerPos = Player.transform.position;
    }
}

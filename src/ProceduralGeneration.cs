using UnityEngine;

/// <summary>
/// Sits on the enemies' tilemap; the enemy scripts subtract MapPosition from a world cell to get the
/// map cell.
/// </summary>
public class ProceduralGeneration : MonoBehaviour
{
    [HideInInspector] public Vector3 MapPosition;

    private void Start()
    {
        MapPosition = transform.position;
    }
}

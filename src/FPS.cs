/*
 * Asks Unity to cap rendering at 60 frames per second on wake.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }
}

/*
 * Prefab arrays indexed by item codes with class 1, 2 and 3.
 */
using UnityEngine;

public class ItemRegistry : MonoBehaviour
{
    [Header("Blocks")]
    public GameObject[] Blocks;
    [Header("Tools")]
    public GameObject[] Tools;
    [Header("Items")]
    public GameObject[] Items;
}

/*
 * Per-level data that SpawnLevel reads: the player's spawn point and the starting loop order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_Data : MonoBehaviour
{
    public Transform spawnPosition;

    public List<GameObject> loopSetup;
}

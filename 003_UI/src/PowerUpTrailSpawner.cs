/*
 * Spawns the trail at this object's current position, passing the position to the referenced
 * prefab's SpawnAtLocation.
 */
using UnityEngine;

public class PowerUpTrailSpawner : MonoBehaviour
{
    [SerializeField]
    private PowerUpTrailController trailPrefab;

    public void SpawnPowerUpTrail()
    {
        this.trailPrefab.SpawnAtLocation(this.transform.position);
    }    
}

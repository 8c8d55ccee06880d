/*
 * Rate-limits a spawn point: the first check passes, and later checks pass only three seconds
 * after Spawn.
 */
using UnityEngine;

public class HBSubSpawnPoint : MonoBehaviour
{
    private float lastSpawnTime;
    private bool isFirstTime = true;

    public void Spawn()
    {
        lastSpawnTime = Time.time;  
    }

    public bool HasEnoughTimedSpawn()
    {
        if (isFirstTime)
        {
            // Only the first check bypasses the timer.
            isFirstTime = false;
            return true;
        }

        return Time.time - lastSpawnTime > 3.0f;
    }
}

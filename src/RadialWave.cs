/*
 * Spawns a single burst of comets at random angles and distances, then holds the wave open for a
 * fixed time. Every comet is created in the same frame, small ones first, because nothing is
 * yielded between spawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RadialWave : Wave 
{
    public Comet smallCometPrefab;
    public Comet bigCometPrefab;
    public float minCometSpawnAngle;
    public float maxCometSpawnAngle = 180.0f;
    public float minCometSpawnDistance;
    public float maxCometSpawnDistance = 50.0f;
    public Vector2 cometTargetJitter;
    public int smallCometCount = 1;
    public int bigCometCount;

    public float duration = 10.0f;

    protected override IEnumerator RunCoroutine()
    {
        // Small comets
        for (int i = 0; i < smallCometCount; ++i)
        {
            SpawnCometWithRanges(smallCometPrefab, 
                                minCometSpawnAngle, maxCometSpawnAngle,
                                minCometSpawnDistance, maxCometSpawnDistance,
                                cometTargetJitter);
        }

        // Big comets
        for (int i = 0; i < bigCometCount; ++i)
        {
            SpawnCometWithRanges(bigCometPrefab, 
                                minCometSpawnAngle, maxCometSpawnAngle,
                                minCometSpawnDistance, maxCometSpawnDistance,
                                cometTargetJitter);
        }

        // This wait is the whole length of the wave; when it ends, Wave.Run asks GameManager for
        // the next wave.
        yield return new WaitForSeconds(duration);
    }
}

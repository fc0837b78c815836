/*
 * Spawns comets that cross the screen horizontally from one side: small ones first, then big ones,
 * optionally spaced by a delay, followed by a final wait before the next wave. Each comet's origin
 * and target are drawn from rectangles placed relative to the screen edges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SideWave : Wave 
{
    public Comet smallCometPrefab;
    public Comet bigCometPrefab;

    public bool leftToRight;

    public Vector2 spawnDistanceMin;
    public Vector2 spawnDistanceMax;
    public Vector2 targetDistanceMin;
    public Vector2 targetDistanceMax;

    public int smallComets = 0;
    public int bigComets = 0;

    public float durationBetweenComets;
    public float duration;

    protected override IEnumerator RunCoroutine()
    {
        // Small comets
        for (int i = 0; i < smallComets; ++i)
        {
            SpawnComet(smallCometPrefab);
            // With zero or negative spacing, all comets of this loop spawn in the same frame.
            if (durationBetweenComets > 0)
            {
                yield return new WaitForSeconds(durationBetweenComets);
            }
        }

        // Big comets
        for (int i = 0; i < bigComets; ++i)
        {
            SpawnComet(bigCometPrefab);
            if (durationBetweenComets > 0)
            {
                yield return new WaitForSeconds(durationBetweenComets);
            }
        }

        yield return new WaitForSeconds(duration);
    }

    void SpawnComet(Comet comet)
    {
        // Origin ranges are pushed out by the world's half-width and target ranges are pulled back
        // by it. With half-width 10, a spawn x of 2 gives origin 12 and a target x of 1 gives -9;
        // leftToRight mirrors these to -12 and 9.
        Vector2 cometOriginOffset = new Vector2(GameManager.instance.worldBounds.extents.x, 0);
        Vector2 originMin = spawnDistanceMin; 
        Vector2 originMax = spawnDistanceMax;
        Vector2 targetMin = targetDistanceMin;
        Vector2 targetMax = targetDistanceMax;

        if (leftToRight)
        {
            cometOriginOffset.x *= -1;
            originMin.x *= -1;
            originMax.x *= -1;
            targetMin.x *= -1;
            targetMax.x *= -1;
        }

        originMin = originMin + cometOriginOffset;
        originMax = originMax + cometOriginOffset;
        targetMin = targetMin - cometOriginOffset;
        targetMax = targetMax - cometOriginOffset;

        SpawnCometWithRanges(comet,
                            originMin,
                            originMax,
                            targetMin,
                            targetMax);
    }
}

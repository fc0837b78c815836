/*
 * Base class for comet waves. Run steps through a subclass's RunCoroutine and, when it finishes,
 * asks GameManager to spawn the next wave, so waves chain one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wave : MonoBehaviour 
{
    public AnimationCurve probabilityOverDifficulty;
    public AnimationCurve eventWeightOverDifficulty;

    public bool resetEventChance;

    public IEnumerator Run()
    {
        Debug.Log("Running wave: " + gameObject.name);
        IEnumerator it = RunCoroutine();
        // Forwarding each yielded value makes the caller wait exactly as long as the subclass
        // asks.
        while (it.MoveNext())
        {
            yield return it.Current;
        }
        GameManager.instance.SpawnNextWave();
    }

    protected virtual IEnumerator RunCoroutine()
    {
        return null;
    }

    protected Comet SpawnCometWithRanges(Comet comet, 
        float minAngle, float maxAngle, 
        float minDistance, float maxDistance,
        Vector2 targetJitter)
    {
        // Target x falls in [0, jitter.x], and y sits 3 above the planet centre plus up to
        // jitter.y. A planet y of -5 with jitter (2,1) gives a y between -2 and -1.
        return GameManager.instance.SpawnComet(
            comet, Random.Range(minAngle, maxAngle), Random.Range(minDistance, maxDistance),
            new Vector2(Random.Range(0f, targetJitter.x), 
                        GameManager.instance.planetCenter.position.y + 3 + Random.Range(0f, targetJitter.y))
        );
    }

    protected Comet SpawnCometWithRanges(Comet comet, 
        Vector2 originMin, Vector2 originMax, 
        Vector2 targetMin, Vector2 targetMax)
    {
        return GameManager.instance.SpawnComet(
            comet, 
            new Vector2(Random.Range(originMin.x, originMax.x), Random.Range(originMin.y, originMax.y)),
            new Vector2(Random.Range(targetMin.x, targetMax.x), Random.Range(targetMin.y, targetMax.y))
        );
    }
}

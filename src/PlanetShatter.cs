/*
 * Scatters the shattered pieces on spawn: each child Rigidbody gets a random torque of up to
 * randomSpin per axis and a random explosion force from this object's position.
 */
using UnityEngine;

public class PlanetShatter : MonoBehaviour {

    public float minExplosionForce;
    public float maxExplosionForce;
    public float randomSpin;
    // Use this for initialization
    void Start () {
        var bodies = GetComponentsInChildren<Rigidbody> ();
        foreach (var rb in bodies) {
            rb.AddTorque (new Vector3 (Random.Range (-randomSpin, randomSpin), Random.Range (-randomSpin, randomSpin), Random.Range (-randomSpin, randomSpin)));
            rb.AddExplosionForce (Random.Range (minExplosionForce, maxExplosionForce), transform.position, 0f);
        }
    }
}

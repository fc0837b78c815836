/*
 * Freezes the star particles and spins the field clockwise at one degree per second.
 */
using UnityEngine;

public class Starfield : MonoBehaviour 
{
    void Start()
    {
        GetComponent<ParticleSystem>().Pause();
    }

	void Update () 
    {
        transform.localRotation = Quaternion.AngleAxis(-Time.time, Vector3.forward);
	}
}

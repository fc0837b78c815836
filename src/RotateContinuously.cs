/*
 * Spins its object each frame at a fixed Euler rate, independent of frame rate.
 */
using UnityEngine;

public class RotateContinuously : MonoBehaviour 
{
	public Vector3 RotationPerSecond;

	
	void Update () 
    {
        transform.Rotate(RotationPerSecond * Time.deltaTime);
	}
}

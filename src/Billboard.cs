/*
 * Turns the object every frame to face the main camera, with negative z as its up direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	
	void Update () {
		transform.LookAt(Camera.main.transform.position, -Vector3.forward);
	}

}

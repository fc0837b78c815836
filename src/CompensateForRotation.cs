/*
 * Holds the object at its starting world rotation, undoing in LateUpdate any turn it picked up
 * during the frame.
 */
using UnityEngine;

public class CompensateForRotation : MonoBehaviour {
	private Quaternion startRotation;
	
	void Awake () {
		startRotation = transform.rotation;
	}
	
	void LateUpdate () {
		transform.rotation = startRotation;
	}
}

/*
 * Destroys its object delay seconds after Start, calling DestroySelf by name through Invoke.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour {
	//how long we wait to destroy ourself
	[Range(0.0f,5.0f)]
	public float delay;

	// Use this for initialization
	void Start () {
		Invoke("DestroySelf", delay);
	}
	
	void DestroySelf()
	{
		Destroy(gameObject);
	}
}

/*
 * Bobs the object up and down by adding a sine-shaped velocity each frame. The height therefore
 * swings by amplitude/frequency on each side, e.g. 0.5 for amplitude 2 and frequency 4.
 */
using UnityEngine;

public class FloatUpAndDown : MonoBehaviour {

	//how much up down we go
	public float amplitude;
	//how fast up down we go
	public float frequency;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = transform.position + new Vector3(0.0f, Mathf.Sin(Time.time * frequency), 0.0f) * amplitude * Time.deltaTime;
	}
}

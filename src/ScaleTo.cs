/*
 * Starts the object at a uniform initial scale and eases it toward a target scale each frame.
 */
using UnityEngine;

public class ScaleTo : MonoBehaviour
{
	public float initialScale;
	public float targetScale;
	public float snappiness;
	
	void Start() 
	{
		gameObject.transform.localScale = new Vector3(initialScale, initialScale, initialScale);
	}
	
	void Update()
	{
		Vector3 target = new Vector3(targetScale, targetScale, targetScale); 
		
		// Each frame closes the fraction deltaTime*snappiness of the remaining gap, so the scale
		// approaches the target ever more slowly.
		gameObject.transform.localScale = Vector3.Lerp(
			gameObject.transform.localScale,
			target,
			Time.deltaTime * snappiness
		);
	}
}

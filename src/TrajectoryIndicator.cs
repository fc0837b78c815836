/*
 * Draws a line ahead of the Comet on the same object, between the offsets distance and
 * distance+length along its trajectory vector.
 */
using UnityEngine;

public class TrajectoryIndicator : MonoBehaviour
{
    public LineRenderer lineRenderer;

    public float length;
    public float maxLength;
    public float distance;

    private Comet m_comet;

	void Awake () 
    {
        m_comet = GetComponent<Comet>();
	}

    public void InterpolateLength(float t)
    {
        t = Mathf.Clamp01(t);
        // For example, t 0.5 with maxLength 4 gives length 2.
        length = maxLength * t;
    }

	void Update () 
    {
        Vector3 trajectory = m_comet.trajectory;
        Vector3 position = transform.position;
        lineRenderer.SetPosition(0, position + trajectory * distance); // start point
        lineRenderer.SetPosition(1, position + trajectory * (distance + length)); // end point
	}
}

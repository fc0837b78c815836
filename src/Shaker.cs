/*
 * Jitters the object around the position it held when a shake began, fading the strength over the
 * shake's duration, then snaps it back.
 */
using UnityEngine;

public class Shaker : BaseBehavior 
{
    private Vector3 m_shakeStartPosition;
    private float m_shakeMagnitude;
    private float m_shakeStartTime;
    private float m_shakeEndTime;
    private bool m_shaking;

	void Update () 
    {
        if (m_shaking)
        {
            float time = Time.time;
            float factor = Mathf.Clamp01((time - m_shakeStartTime) / (m_shakeEndTime - m_shakeStartTime));
            // Both components are nonnegative, so the offset points into the +x/+y quadrant.
            // Strength falls as 1 - factor², so halfway through gives 0.75 of the magnitude.
            Vector3 shakeOffset = new Vector3(Random.value, Random.value, 0).normalized * m_shakeMagnitude * (1 - (factor * factor));
            transform.position = m_shakeStartPosition + shakeOffset;
            if (time >= m_shakeEndTime)
            {
                m_shaking = false;
                transform.position = m_shakeStartPosition;
            }
        }
	}

    public void Shake(float magnitude, float duration)
    {
        // A shake started during another keeps the first rest position, so overlapping shakes do
        // not drift the object.
        m_shakeStartPosition = m_shaking ? m_shakeStartPosition : transform.position;
        m_shaking = true;
        m_shakeMagnitude = magnitude;
        m_shakeStartTime = Time.time;
        m_shakeEndTime = Time.time + duration;
    }
}

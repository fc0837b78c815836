/*
 * Eases a time-scale value toward a target and broadcasts each step through TimeScaled, leaving it
 * to listeners to apply. SaveDilatables is raised on request.
 */
using UnityEngine;

public class TimeDilator : BaseBehavior
{
    public event System.Action SaveDilatables;
    public event System.Action<float> TimeScaled;

    private float m_targetTimeScale;
    private float m_snappiness;
    private bool m_lerping;
    private float m_timeScale = 1.0f;

    public void SaveAllDilatables()
    {
        if (SaveDilatables != null)
        {
            SaveDilatables();
        }
    }

    public void LerpToTimeScale(float scale, float snappiness)
    {
        m_targetTimeScale = scale;
        m_snappiness = snappiness;
        m_lerping = true;
    }

    void Update()
    {
        if (m_lerping)
        {
            // Closes the fraction snappiness*deltaTime of the gap each frame and snaps to the
            // target once within 0.01; listeners also receive that final exact value.
            m_timeScale += (m_targetTimeScale - m_timeScale) * m_snappiness * Time.deltaTime;
            if (Mathf.Abs(m_timeScale - m_targetTimeScale) < 0.01f)
            {
                m_timeScale = m_targetTimeScale;
                m_lerping = false;
            }

            if (TimeScaled != null)
            {
                TimeScaled(m_timeScale);
            }
        }
    }
}

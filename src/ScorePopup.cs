/*
 * Shows a floating "+N" label that drifts upward, scales along a curve over its lifetime and then
 * destroys itself. It adds its value to the score on start.
 */
using UnityEngine;

public class ScorePopup : MonoBehaviour 
{
    public float lifetime;

    public AnimationCurve easeScale;

    public TextMesh textMesh;
    public TextMesh textShadow;

    private float m_timer;
    private Rigidbody2D m_rigidbody;
    private int m_value;

    /// <summary>
    /// Set this before Start runs, because Start adds m_value to the score.
    /// </summary>
    public int value
    {
        set
        {
            m_value = value;
            string str = "+ " + value;
            textMesh.text = str;
            textShadow.text = str;
        }
    }

    void Start()
    {
        m_timer = lifetime;
        m_rigidbody = GetComponent<Rigidbody2D>();
        m_rigidbody.velocity = new Vector3(0, 3, 0);

        GameManager.instance.IncrementScore(m_value);
    }

    void Update()
    {
        m_timer -= Time.deltaTime;
        if (m_timer <= 0)
        {
            m_timer = 0;
        }

        // t rises from 0 to 1 as the timer runs out; lifetime 2 with timer 1.5 gives t 0.25.
        float t = Mathf.Abs(m_timer / lifetime - 1);
        float s = easeScale.Evaluate(t);
        transform.localScale = new Vector3(s, s, 1);
        
        if (m_timer == 0)
        {
            Destroy(gameObject);
        }
    }
}

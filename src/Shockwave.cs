/*
 * An expanding ring that destroys any comet and pops any orb it touches while growing toward scale
 * 24.
 */
using UnityEngine;

public class Shockwave : MonoBehaviour 
{
    private bool m_expanding;
    public bool expanding
    {
        // Any assigned value starts the expansion and schedules the object's destruction four
        // seconds later.
        set
        {
            m_expanding = true;
            Destroy(gameObject, 4.0f);
        }
    }

    void Start()
    {
    }

	void Update () 
    {
        if (m_expanding)
        {
            // Expand ring
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(24, 24, 24), Time.deltaTime);
        }
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        Comet comet = collider.gameObject.GetComponent<Comet>();
        if (comet != null)
        {
            comet.Explode();
            comet.Kill();
        }

        Orb orb = collider.gameObject.GetComponent<Orb>();
        if (orb != null)
        {
            orb.Pop();
        }
    }
}

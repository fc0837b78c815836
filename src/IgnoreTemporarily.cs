/*
 * Turns off collisions between this object's circle collider and another for a set time.
 * IgnoreCollider disables the pair and stores a countdown. Update subtracts frame time, re-enables
 * the pair once the countdown reaches zero, and skips colliders that were destroyed meanwhile.
 * Calling IgnoreCollider again for the same collider replaces its remaining time.
 */
using UnityEngine;
using System.Collections.Generic;

public class IgnoreTemporarily : MonoBehaviour {

    private CircleCollider2D m_collider;

    private Dictionary<CircleCollider2D, float> m_pending = new Dictionary<CircleCollider2D, float>();

	void Start () {
        m_collider = GetComponent<CircleCollider2D>();
	}
	
	void Update () {
        var removals = new List<CircleCollider2D>();

        foreach (var key in new List<CircleCollider2D>(m_pending.Keys)) {
            m_pending[key] -= Time.deltaTime;
            if (m_pending[key] <= 0f) {
                removals.Add(key);
            }
        }

        foreach (var removal in removals) {
            m_pending.Remove(removal);
            // resume colliding
            if (removal != null) {
                Physics2D.IgnoreCollision(m_collider, removal, false);
            }
        }
	}

    public void IgnoreCollider(CircleCollider2D ignoring, float duration) {
        Physics2D.IgnoreCollision(m_collider, ignoring);
        m_pending[ignoring] = duration;
    }
}

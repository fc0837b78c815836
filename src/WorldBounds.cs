/*
 * Keeps a trigger box sized to the main camera's view and flags each comet that enters. When a
 * comet leaves, it kills the comet, plays a success sound and spawns a score popup just inside the
 * edge it crossed.
 */
using UnityEngine;

public class WorldBounds : BaseBehavior
{
    public ScorePopup scorePrefab;

	BoxCollider2D m_boxCollider;

	public Vector2 extents
	{
		get;
		private set;
	}

    public Vector2 size
	{
		get { return m_boxCollider.size; }
	}
	
	void Start () 
	{
		Reset();
	}

    void OnTriggerEnter2D(Collider2D collider)
    {
        Comet comet = collider.GetComponent<Comet>();
        if (comet != null)
        {
            comet.hasEnteredBounds = true;
            if (comet.immuneToOrb)
            {
                comet.audioSource.PlayOneShot(AudioManager.instance.rumble);
            }
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        Comet comet = collider.GetComponent<Comet>();
        if (comet != null)
        {
            // Destroy comet
            comet.Kill();

            // Cast from the comet towards the origin to find the edge it is leaving from
            Vector2 cometPoint = comet.transform.position;
            Vector2 nearestEdge = Vector2.zero;
            // The line toward the world origin first meets a collider such as this box's edge. The
            // popup sits 7 units further inward, so a comet at (20,0) with half-width 16 puts it
            // at (9,0).
            RaycastHit2D hit = Physics2D.Linecast(cometPoint, nearestEdge);

            // Direction from the comet towards the origin
            Vector2 direction = (nearestEdge - cometPoint).normalized;

            // Put the score popup there
            Vector3 position = hit.point + direction * 7;
            ScorePopup popup = Instantiate(scorePrefab, position, Quaternion.identity);
            // This is set before the popup's Start runs, so the correct value reaches the score.
            popup.value = comet.scoreValue;

            comet.audioSource.PlayOneShot(AudioManager.instance.success);
        }
    }
	
	public void Reset()
	{
		// Half-height is the orthographic size and half-width is that times the aspect, so size 5
		// at aspect 1.6 gives extents (8,5) and a 16 by 10 box.
		this.extents = new Vector2(
            Camera.main.orthographicSize * Camera.main.aspect,
			Camera.main.orthographicSize
		);
		
		m_boxCollider = this.GetOrAddComponent<BoxCollider2D>();
        m_boxCollider.size = this.extents * 2;
        m_boxCollider.isTrigger = true;
	}
}

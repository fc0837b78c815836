/*
 * Grows and tints an explosion over secondsToAnimate. During the early fraction set by
 * chainReactionThreshold, its trigger explodes, scores and kills any comet it touches. It hands a
 * shared chain record to each new impact, so the score multiplier keeps rising along the chain.
 */
using UnityEngine;

public class CometImpact : MonoBehaviour {

	//over the life of this effect, how long it becomes
	public float secondsToAnimate;

	private float startTime;

	public bool canDestroyComets;
	public bool destroyWhenDone;
	
	private class ImpactChain
	{
		public int initialScore; //of the first one that chained
		/// <summary>
		/// Starts at 2 and rises by one for each comet chained. The same record is shared by every
		/// impact in the chain.
		/// </summary>
		public int scoreMultiplier = 2; //comets exploded by this one want some multiplier of resulting score
	}

	private ImpactChain m_chain;

	public int chainInitialScore
	{
		get
		{
			// The chain is created only when the score is read or set. An impact without a chain
			// applies no multiplier.
			if (m_chain == null)
			{
				m_chain = new ImpactChain();
			}

			return m_chain.initialScore;
		}
		set
		{
			if (m_chain == null)
			{
				m_chain = new ImpactChain();
			}

			m_chain.initialScore = value;
		}
	}

	[Range(0,1)]public float chainReactionThreshold;

	//color over the lifetime
	public Gradient colorOverLifetime;

	//scale over time
	public AnimationCurve scaleOverTime;
	public float scaleMultiplier;

	new Renderer renderer;

	// Use this for initialization
	void Start () {
		renderer = GetComponent<Renderer>();
		startTime = Time.time;

		if (destroyWhenDone)
		{
			Destroy(this.gameObject, secondsToAnimate);
		}
	}
	
	void Update () {
		float lifetimePercent = (Time.time - startTime) / secondsToAnimate;
		// Past the threshold the impact stops destroying comets; e.g. threshold 0.3 over 2 seconds
		// closes this window after 0.6 s.
		if (lifetimePercent > chainReactionThreshold && canDestroyComets)
		{
			canDestroyComets = false;	
		}
		renderer.material.SetColor("_TintColor", colorOverLifetime.Evaluate(lifetimePercent));
		float scale = scaleOverTime.Evaluate(lifetimePercent) * scaleMultiplier;
		transform.localScale = new Vector3(scale, scale, scale);
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		Comet c = collider.GetComponent<Comet>();

		//destroying one comet may destroy another comet
		//detect a comet we've collided with
		//if it's still moveable when we hit it
		if (c && canDestroyComets)
		{
			//we may also need to explode it, too...
			//explosions chain on other comets in their blast area
			CometImpact impact = c.Explode();
			// As in Comet, only a comet that entered the screen leaves an impact that chains on.
			impact.canDestroyComets = c.hasEnteredBounds;

			if (m_chain != null)
			{
				//this formalizes the score we get for chaining explosions
				c.scoreValue = c.scoreValue * m_chain.scoreMultiplier;
				m_chain.scoreMultiplier++;
				// Passing the same record on means successive comets caught in one chain score ×2,
				// then ×3, then ×4.
				impact.m_chain = m_chain;
			}

			//points
			c.Award();

			c.Kill();
		}
	}
}

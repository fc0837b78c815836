/*
 * Drives a single comet. Velocity is kept as a stored unit direction times a speed, and hit points
 * tint the comet toward red. A hit from another comet subtracts damage and multiplies score; at
 * zero hp the comet awards points, hides itself and spawns an impact that may destroy nearby
 * comets. A planet hit is reported to the game manager, then the comet explodes and dies without
 * scoring. Speed is recomputed whenever the parent TimeDilator rescales time, and Kill raises
 * Deactivate before the object is destroyed after its trail fades.
 */
using UnityEngine;
using System;

// Main class behind "Comet" prefab
public class Comet : BaseBehavior
{
    public event Action<Comet> Deactivate;

    //the explosion effect prefab when it hits orbs/planets
    public CometImpact explosionPrefab;

    //the comet that pops to our origin
    public Comet splitPrefab;
    public int splitCount;
    public float splitSpread;

    //the icon that appears when we are off-screen
    public OffscreenIndicator offscreenIndicator;

    //score indicator prefab to spawn when we hit something
    public ScorePopup scorePrefab;
    public int scoreValue;

    //if we're going from clicking, direct it
    public Vector3 aimVector;

    public float aimStrength;

    [HideInInspector]
    public Rigidbody2D rigidbody2D;

    public float speed
    {
        get
        {
            // The getter reads the live velocity, while the setter rebuilds velocity from the
            // stored direction, so changing speed keeps the heading.
            return rigidbody2D.velocity.magnitude;
        }
        set
        {
            rigidbody2D.velocity = m_rigidbodyTrajectory * value;
        }
    }

    public Vector2 trajectory
    {
        get
        {
            return m_rigidbodyTrajectory;
        }
        set
        {
            // Normalising keeps the stored direction at length 1, e.g. (3,4) becomes (0.6,0.8).
            // The current speed is then reapplied along the new direction.
            m_rigidbodyTrajectory = value.normalized;
            rigidbody2D.velocity = m_rigidbodyTrajectory * speed;
        }
    }

    private TrajectoryIndicator m_trajectoryIndicator;

    private Vector2 m_rigidbodyTrajectory;
    public Vector2 aimedTrajectory;

    //true until it's destroyed in play
    public bool m_alive;

    public bool immuneToOrb = false;

    public float speedBoost;

    //how megacomets work: maximum
    public int maxHP;

    public bool hasScored = false;
    public bool hasEnteredBounds = false;

    private int _hp;
    public int hp
    {
        get
        {
            return _hp;
        }
        set
        {
            _hp = value;

            // The tint weight is 1 - hp/maxHP, with both cast to float: 1 hp of 4 gives 0.75
            // toward red, full hp gives the start colour, and 0 hp gives pure red.
            meshRenderer.material
                .SetColor("_Color",
                          Color.Lerp(materialStartColor, Color.red, 1f - (float) _hp / maxHP));
        }
    }
          
    //how big a hit it does to orbs
    public int impactDamage;

    private AudioSource m_audioSource;

    public TrajectoryIndicator trajectoryIndicator
    {
        get
        {
            if (m_trajectoryIndicator == null)
            {
                m_trajectoryIndicator = GetComponent<TrajectoryIndicator>();
            }

            return m_trajectoryIndicator;
        }
    }

    public float initialSpeed;

    public AudioSource audioSource
    {
        get
        {
            return m_audioSource;
        }
    }

    void Awake()
    {
        rigidbody2D = this.GetOrAddComponent<Rigidbody2D>();

        m_audioSource = GetComponent<AudioSource>();
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        materialStartColor = meshRenderer.material.GetColor("_Color");

        TimeDilator td = GetComponentInParent<TimeDilator>();

        // Ties speed to the parent's time scale. Kill removes this handler again.
        td.TimeScaled += OnTimeScaled;

        m_trajectoryIndicator = GetComponent<TrajectoryIndicator>();
    }

    void Start()
    {
        // Setting hp here applies the full-health tint, using the renderer and start colour cached
        // in Awake.
        hp = maxHP;
    }

    MeshRenderer meshRenderer;
    Color materialStartColor;

    public float delayDestroyOnCollision;

    void OnCollisionEnter2D(Collision2D collision)
    {
        Comet otherComet = collision.gameObject.GetComponent<Comet>();
        Planetoid planetoid = collision.gameObject.GetComponent<Planetoid>();

        if (otherComet != null)
        {
            hp -= otherComet.impactDamage;
            // Scores compound through chains: a comet worth 3 hit by one worth 2 becomes worth 6,
            // and a later hit from a comet worth 4 makes it 24.
            scoreValue *= otherComet.scoreValue; //for chain reactions
        }
      
        if (hp <= 0)
        {
            Award();
            
            Kill();

            // Marks the other comet as scored, so if it also dies its Award returns 1 and spawns
            // no second popup.
            otherComet.hasScored = true;

            CometImpact impact = Explode();

            if (hasEnteredBounds)
            {
                // Only comets that have entered the play bounds leave an impact able to destroy
                // other comets.
                impact.canDestroyComets = true;
            }

            // The impact starts its chain with this comet's compounded score.
            impact.chainInitialScore = scoreValue;
        }

        if (planetoid != null)
        {
            GameManager.instance.OnPlanetoidHit(this);

            Explode();

            Kill();
        }
    }

    public int Award()
    {
        // Points are awarded once per comet. Later calls spawn nothing and return 1.
        if (!hasScored)
        {
            //rotate about the z axis
            float angle = UnityEngine.Random.value * Mathf.PI * 2f;
            // Places the popup on a random point of a unit circle around the comet, moved 5 units
            // toward negative z.
            Vector3 offset = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), -5f);
            Vector3 position = this.transform.position + offset;

            ScorePopup score = Instantiate(scorePrefab, position, Quaternion.identity);

            score.value = scoreValue;

            hasScored = true;

            audioSource.PlayOneShot(AudioManager.instance.success);

            return scoreValue;
        }
        else
        {
            return 1;
        }
    }

    public CometImpact Explode()
    {
        GameManager.instance.Shake();

        m_audioSource.PlayOneShot(AudioManager.instance.explosion);

        //play the explosion particle
        //visually destroy
        GetComponent<Collider2D>().enabled = false;
        CometImpact impact = Instantiate(
            explosionPrefab,
            this.transform.position,
            Quaternion.identity);

        return impact;
    }

    public void Kill()
    {
        // Stops the comet and hides its mesh and projector but keeps the object, so its trail can
        // finish. autodestruct lets the trail renderer remove the object once the trail is gone
        // and the object is still.
        rigidbody2D.velocity = Vector2.zero;

        //hack for unfadingly not updating game state outside of play
        GetComponent<TrailRenderer>().autodestruct = true;
        GetComponentInChildren<MeshRenderer>().enabled = false;
        GetComponentInChildren<Projector>().enabled = false;
        GetComponentInParent<TimeDilator>().TimeScaled -= OnTimeScaled;

        //hide the offscreen indicator
        if (offscreenIndicator != null)
        {
            offscreenIndicator.Kill();
        }

        if (Deactivate != null)
        {
            // Listeners hear about the deactivation before the object is scheduled for
            // destruction.
            Deactivate(this);
        }

        //destroy in a few seconds after trail disappears
        Destroy(this.gameObject, GetComponent<TrailRenderer>().time);
    }

    private void OnTimeScaled(float timeScale)
    {
        // Speed grows with the square of the time scale: a base of 4 plus a boost of 1 at scale
        // 0.5 gives 5 × 0.25 = 1.25.
        speed = (initialSpeed + speedBoost) * timeScale * timeScale;
    }

    /**
     * Update our trajectory so that we look like we're coming from the right place
     */
    public void Update()
    {
        //kind of an ugly hack but cool enough
        if (rigidbody2D.velocity.magnitude > 0.05f)
        {
            // Below 0.05 the heading is left unchanged, so a nearly stopped comet keeps its last
            // direction for later speed changes.
            m_rigidbodyTrajectory = rigidbody2D.velocity.normalized;
        }
    }
}

/*
 * A player-made field that captures comets entering its trigger, slows them through their
 * TimeDilator, turns them along with its own rotation, and charges energy while it holds any. A
 * comet is released when it exits, when its Deactivate event fires, or when the orb is popped. On
 * release the comet is eased toward exitTimeScale and given the stored energy as a speed boost.
 * Orbs register with GameManager in Start and unregister in Pop, which GameManager calls on the
 * oldest orb once too many exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class Orb : MonoBehaviour {

    [Range(0f, 3f)] public float scaleVariation;
    [Range(3f, 10f)] public float scale;
    private float m_targetScale;

    public float snappiness;
    private float m_targetRotation;

    public float innerTimeScale;
    public float exitTimeScale;
    public float timeScaleSnappinessIn;
    public float timeScaleSnappinessOut;

    public float energy;
    public float maxEnergy;
    public float energyChargeRate;

    public float shakeAmount;

    public bool isAiming;
    public Vector3 aimVector;
    public float aimStrength;


    public AnimationCurve materialInterpolation;

    private HashSet<Comet> m_comets = new HashSet<Comet>();
    private Rigidbody2D m_rigidBody;
    private Material m_material;
    private AudioSource m_audioSource;

    void Awake() {
        m_material = GetComponentInChildren<MeshRenderer>().material;
        m_rigidBody = GetComponent<Rigidbody2D>();
        m_audioSource = GetComponent<AudioSource>();
    }

    void Start() {
        GameManager.instance.TrackOrb(this);

        m_audioSource.PlayOneShot(AudioManager.instance.orbPulse, 1.4f);
    }

    public float targetScale {
        get { return m_targetScale; } 
        set { m_targetScale = value; }
    }

    public float targetRotation {
        get { return m_targetRotation; }
        set { m_targetRotation = value; }
    }

    void Update() {
        // Eases toward the target scale: each frame covers deltaTime * snappiness of the remaining
        // gap. At 60 fps and snappiness 6 that is 10% per frame.
        this.gameObject.transform.localScale = Vector3.Lerp(this.gameObject.transform.localScale, new Vector3(m_targetScale, m_targetScale, m_targetScale), Time.deltaTime*snappiness);
        var targetRotation = Quaternion.Lerp(this.gameObject.transform.localRotation, Quaternion.Euler(0f, 0f, m_targetRotation), Time.deltaTime * snappiness);
        // The rotation step is worked out before localRotation changes, so the same step can be
        // applied to the held comets.
        var deltaRotation = Quaternion.Inverse(this.gameObject.transform.localRotation)*targetRotation;
        this.gameObject.transform.localRotation = targetRotation;

        var pivot = this.gameObject.transform.position;
        // rotate the comets with us
        foreach (var comet in m_comets) {
            // Each held comet is rotated around the orb's position by the same step, and its
            // trajectory is turned with it, so comets swing with the orb.
            var origToTarget = comet.transform.position - pivot;
            var rotatedVector = deltaRotation * (origToTarget);
            var delta = rotatedVector - origToTarget;
            comet.transform.position += delta;
            comet.trajectory = deltaRotation * comet.trajectory;
        }


        // Energy grows only while comets are held and is capped at maxEnergy. The curve value
        // drives the shader wobble and the trajectory indicator length; energy 3 of 6 evaluates
        // the curve at 0.5.
        if (m_comets.Count > 0) {
            energy += energyChargeRate*Time.deltaTime;
            if (energy >= maxEnergy) {
                energy = maxEnergy;
            }
            var normalizedT = materialInterpolation.Evaluate(energy / maxEnergy);
            m_material.SetFloat("_Amplitude", 0.05f * normalizedT);
            m_material.SetFloat("_Frequency", normalizedT * 7f);
            m_material.SetFloat("_PhaseFrequency", normalizedT*200f);
            foreach (var comet in m_comets) {
                comet.trajectoryIndicator.InterpolateLength(normalizedT);
            }
        }
        else {
            m_material.SetFloat("_Amplitude", 0.01f);
            m_material.SetFloat("_Frequency", 3f);
            m_material.SetFloat("_PhaseFrequency", 20f);
        }
    }

    void OnTriggerEnter2D (Collider2D collider) {
        var comet = collider.GetComponent<Comet>();
        // Comets with immuneToOrb are ignored on both enter and exit. Subscribing to Deactivate
        // lets the orb release a comet that is deactivated while inside, with no exit trigger.
        if (comet && !comet.immuneToOrb) {
            // detect when it's time to stop handling the comet
            comet.Deactivate += OnCometExit;

            var dilator = comet.GetComponent<TimeDilator>();
            if (dilator) {
                dilator.SaveAllDilatables();
                dilator.LerpToTimeScale(innerTimeScale, timeScaleSnappinessIn);
            }

            m_audioSource.PlayOneShot(AudioManager.instance.slowDown, 0.4f);
            m_comets.Add(comet);
        }
    }

    void OnTriggerExit2D (Collider2D collider) {
        var comet = collider.GetComponent<Comet>();
        if (comet && !comet.immuneToOrb) {
            OnCometExit(comet);
        }
    }

    /// <summary>
    /// The collider is disabled before the comets are released. The fire sound plays only if any
    /// comets were held. The object is destroyed two seconds later, after leaving GameManager's
    /// list.
    /// </summary>
    public void Pop() {
        var collider = GetComponent<Collider2D>();
        collider.enabled = false;
        foreach (var comet in m_comets) {
            StopAffectingComet(comet);
        }
        if (m_comets.Count > 0) {
            m_audioSource.PlayOneShot(AudioManager.instance.orbFire, 0.6f);
        }
        m_comets.Clear();
        targetScale = 0f;

        m_audioSource.PlayOneShot(AudioManager.instance.orbDecay, 0.6f);
        GameManager.instance.ReleaseOrb(this);

        Destroy(gameObject, 2f);
    }

    public void PlayClick () {
        if (m_audioSource != null) {
            m_audioSource.PlayOneShot(AudioManager.instance.click);
        }
    }

    /// <summary>
    /// Does not remove the comet from m_comets, so callers must do it. Each comet released gets the
    /// whole current energy, not a share of it.
    /// </summary>
    void StopAffectingComet (Comet comet) {
        var dilator = comet.GetComponent<TimeDilator>();
        if (dilator) {
            dilator.LerpToTimeScale(exitTimeScale, timeScaleSnappinessOut);
        }
        comet.Deactivate -= OnCometExit;
        comet.speedBoost += energy;
        comet.trajectoryIndicator.InterpolateLength(0f);
    }

    /// <summary>
    /// Energy resets only when the last comet leaves, so a comet entering a charged orb leaves with
    /// the charge built up by earlier ones.
    /// </summary>
    void OnCometExit (Comet comet) {
        StopAffectingComet(comet);
        m_comets.Remove(comet);
        if (m_comets.Count == 0) {
            energy = 0f;
        }
    }
}

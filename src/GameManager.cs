/*
 * Runs the game's state machine and shared play state. ChangeState moves from the title screen
 * through play to failure and back, running the camera moves, UI panels, planet destruction and
 * planet re-creation tied to each state. While in Playing, Update ramps up difficulty and event
 * chance, SpawnNextWave picks a wave by weighted random roll and starts its coroutine, and
 * SpawnComet places comets beyond the world bounds and aims them at a target. Orbs register
 * through TrackOrb and ReleaseOrb, which cap how many can exist at once. Comet hits arrive through
 * OnPlanetoidHit, which adds a crater, subtracts HP and starts the failure sequence once HP
 * reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class GameManager : BaseBehavior {
    /// <summary>
    /// When false, SpawnNextWave returns at once, so StartGame and any later call start no wave.
    /// </summary>
    public bool autoSpawnNextWave;

    /// <summary>
    /// When set, OnPlanetoidHit still places craters but skips the HP loss, so the failure check
    /// only sees the unchanged HP.
    /// </summary>
    public bool invincible = false;

    // automatically increase difficulty till it's maxed out?
    public bool autoScaleDifficulty;
    // automatically increase the chance of events happening?
    public bool autoScaleEventChance;

    ///////////////////////
    // Difficulty scaling
    [Tooltip ("Difficulty is in units of ~1 comet per 10 seconds")]
    [Range (0,100)] public float difficulty;
    public bool debugDifficulty;
    /// <summary>
    /// Update clamps it to at most 1. ResetGame sets it to 0, and a chosen wave with
    /// resetEventChance zeroes it again.
    /// </summary>
    [Range (0,1)] [Tooltip ("Chance of a special event happening. This takes precedence over normal waves (i.e. if it's 1.0, then you'll just get events).")]
    public float eventChance;

    //////////////////////
    // For random comet spawning
    // min and max angles are used to calculate a "wedge" on the screen that comets will be spawned in.
    public WorldBounds worldBounds;

    // Prefabs
    public GameObject wavesInstance;
    public Comet cometPrefab;
    public Comet bigCometPrefab;
    public Planetoid planetoid;
    public OffscreenIndicator offscreenIndicatorPrefab;
    public GameObject craterPrefab;
    /// <summary>
    /// createPlanet clones this at the prefab's own position after the previous planet was dropped
    /// on failure.
    /// </summary>
    public Planetoid planetPrefab;

    /// <summary>
    /// Craters are parented here so they follow the surface, and they are also listed on the
    /// Planetoid, which destroys them when it shatters.
    /// </summary>
    public Transform planetSurfaceMesh;
    /// <summary>
    /// Limits the crater linecast in OnPlanetoidHit. It is a 3D Physics linecast, so only 3D
    /// colliders on these layers are hit.
    /// </summary>
    public LayerMask surfaceLayermask;

    // in-game center/target of the comets
    public Transform planetCenter;

    /// <summary>
    /// TrackOrb pops the oldest orb once the count goes over this. With 2, adding a third orb pops
    /// the first.
    /// </summary>
    public int maxConcurrentOrbs; // user orbs
    ///////////////////////
    // Comet targeting 
    [Range(1,15)] public int startHP;
    // in degrees, 360 degree coverage around the planet
    [Range (-90f, 90f)]  public float cometMinSpawnAngle;
    [Range (90f, 270f)] public float cometMaxSpawnAngle;

    // allow the inspector to modify the minimum and maximum distance of spawns
    [Range (0f, 50f)] public float cometMinSpawnDistance;
    [Range (0f, 50f)] public float cometMaxSpawnDistance;

    // Maximum speed boost from orbs
    [Range (0f, 20f)] public float cometMaxBoost;

    ///////////////////////
    // Enemy spawning
    private Wave[] m_waves;
    public int currentWave;

    public float initialWaveDelay;

    private float m_nextWaveTime;

    ////////////////////
    // Game Management 
    private HashSet<Comet> m_activeComets = new HashSet<Comet>();
    public Vector2 cometTargetJitter;

    private Planetoid m_planetoid;
    private DragHandler m_dragHandler;
    /// <summary>
    /// Set to startHP on each reset and lowered only while Playing and not invincible. A large
    /// impactDamage can take it below zero, which still counts as failure.
    /// </summary>
    private int m_currentHP;

    // comet spawning
    private float m_nextSpawnTime;

    /// <summary>
    /// Shake picks a random strength between min and max and holds it for impactShakeTime.
    /// </summary>
    [Range (0f, 2f)] public float minImpactShake;
    [Range (0f, 2f)] public float maxImpactShake;
    [Range (0f, 2f)] public float impactShakeTime;
    private Shaker m_screenShaker;

    // local orb tracking for the player
    private List<Orb> m_activeOrbs = new List<Orb> (); // should refer to player-owned orbs, not orbs spawned by an event

    /// <summary>
    /// Forwards to the DragHandler on the main camera, which Awake caches, so it has no handler
    /// before Awake runs.
    /// </summary>
    public bool enableInput {
        get { return m_dragHandler.enabled; }
        set { m_dragHandler.enabled = value; }
    }

    public int activeCometCount {
        get { return m_activeComets.Count; }
    }

    public int score { get; private set; }

    private static GameManager s_instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and then cached. If the cached object is
    /// destroyed, Unity's null comparison makes the next access search again.
    /// </summary>
    public static GameManager instance {
        get {
            if (s_instance == null) {
                s_instance = GameObject.FindObjectOfType<GameManager> ();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Only Awake (TitleScreen) and ChangeState write it. Update, SpawnNextWave and the damage step
    /// of OnPlanetoidHit do nothing outside Playing.
    /// </summary>
    public GameState state { get; private set; }

    public AudioSource gameStateAudio;
    public AudioClip gameStart;
    public AudioClip gameOver;

    /// <summary>
    /// Waves are read once here from wavesInstance's children, so waves added later are not seen.
    /// planetCenter falls back to the scene Planetoid when left unassigned.
    /// </summary>
    void Awake () {
        Application.targetFrameRate = 60;
        state = GameState.TitleScreen;
        m_waves = GetWaves ();
        m_dragHandler = Camera.main.GetComponent<DragHandler> ();
        if (worldBounds == null) {
            worldBounds = Camera.main.GetComponent<WorldBounds> ();
        }

        m_planetoid = FindObjectOfType<Planetoid> ();
        if (planetCenter == null) {
            planetCenter = m_planetoid.transform;
        }

        m_screenShaker = Camera.main.GetComponent<Shaker> ();
        m_cameraMover = Camera.main.GetComponent<CameraMover> ();
    }

    void Update () {
        if (state != GameState.Playing) {
            return;
        }

        if (autoScaleDifficulty) {
            // Grows by 0.05 per second, which is 3 per minute of play. Nothing here caps it,
            // because the Range attribute only bounds the inspector slider.
            difficulty += 0.05f * Time.deltaTime;
        }

        if (autoScaleEventChance) {
            // Grows by 0.01 per second, so from 0 it reaches the cap of 1 after 100 seconds unless
            // a chosen wave resets it.
            eventChance += 0.01f * Time.deltaTime;
        }

        if (eventChance > 1f) {
            eventChance = 1f;
        }
    }

    /// <summary>
    /// The state is set before the switch, so the handlers below and anything they call already see
    /// the new state.
    /// </summary>
    public void ChangeState (GameState newState) {
        Debug.Log ("Changing game state to: " + newState.ToString ());
        state = newState;

        switch (newState) {

        case GameState.TitleScreen:
            // shouldn't be able to happen?
            Debug.LogError ("We assume we should never transition back to the title screen right now");
            break;
        case GameState.TitleScreenToPlaying:
            // Playing is entered only through this camera-move callback, which calls ChangeState
            // again.
            m_cameraMover.MoveToByName ("InGame", delegate {
                ChangeState (GameState.Playing);
            });
            break;
        case GameState.Playing:
            // ResetGame runs first because it disables input and clears tracking, which StartGame
            // then re-enables and refills.
            ResetGame ();
            StartGame ();
            break;
        case GameState.PlayingToFailureScreen:
            enableInput = false;
            worldBounds.enabled = false;
            gameStateAudio.PlayOneShot (gameOver);
            GameUI.instance.DisplayFinalScore (score);
            GameUI.instance.inGameDisplay.Hide ();
            m_cameraMover.MoveToByName ("Menu", null);

            // Big explosion for failure
            m_planetoid.BlowUp (delegate {
                GameUI.instance.failurePanel.Show ();
            });
            // Dropping the reference leaves m_planetoid null, which is the condition createPlanet
            // needs to build a fresh planet on restart.
            m_planetoid.GetComponent<CircleCollider2D> ().enabled = false;
            m_planetoid = null;
            // Halts the wave coroutines that SpawnWave started on this behaviour. BlowUp runs on
            // the Planetoid's own object, so it keeps going.
            StopAllCoroutines ();
            break;
        case GameState.FailureScreen:
            break;
        case GameState.FailureScreenToPlaying:
            m_cameraMover.MoveToByName ("InGame", delegate {
                ChangeState (GameState.Playing);
            });
            // The new planet is created at once, while the camera is still moving, not inside the
            // callback.
            createPlanet ();
            break;
        }
    }

    /// <summary>
    /// worldBounds is reset and re-enabled here because the failure transition disabled it.
    /// </summary>
    void StartGame () {
        enableInput = true;
        worldBounds.Reset ();
        worldBounds.enabled = true;
        gameStateAudio.PlayOneShot (gameStart);

        SpawnNextWave ();
        GameUI.instance.inGameDisplay.Show ();
    }



    void ResetGame () {
        enableInput = false;
        m_activeComets.Clear ();
        m_activeOrbs.Clear ();
        m_currentHP = startHP;
        score = 0;

        // Halves rather than zeroes difficulty, so a restart keeps part of the ramp: ending at 10
        // restarts at 5.
        difficulty *= 0.5f;
        eventChance = 0f;

        GameUI.instance.UpdateHealth (m_currentHP);
        GameUI.instance.DisplayScore (score);
    }

    /// <summary>
    /// Called from Orb.Start. The list briefly holds one more than the cap. Popping index 0 removes
    /// the oldest orb, because Pop calls ReleaseOrb, which takes it out of the list.
    /// </summary>
    public void TrackOrb (Orb orb) {
        m_activeOrbs.Add (orb);
        if (m_activeOrbs.Count > maxConcurrentOrbs) {
            m_activeOrbs[0].Pop ();
        }
    }

    public void ReleaseOrb (Orb orb) {
        m_activeOrbs.Remove (orb);
    }

    void setPlanet (Planetoid planet) {
        m_planetoid = planet;
        planetCenter = planet.transform;
    }

    /// <summary>
    /// Does nothing while a planet is referenced. The clone's ScaleTo gets initialScale 0, and
    /// setPlanet points planetCenter at the new planet.
    /// </summary>
    public void createPlanet () { 
        if (m_planetoid == null) {
            var newPlanetoid = Instantiate (planetPrefab, planetPrefab.transform.position, Quaternion.identity);
            var scaleTo = newPlanetoid.GetComponent<ScaleTo> ();
            scaleTo.initialScale = 0f;
            setPlanet (newPlanetoid);
            m_planetoid = newPlanetoid;
        }
    }


    /// <summary>
    /// The crater step runs in any state, but damage applies only in Playing. The linecast goes
    /// from the comet to the planet's center, so the crater lands at the first surface point on
    /// that line.
    /// </summary>
    public void OnPlanetoidHit (Comet comet) {
        // create the crater mark
        Debug.DrawLine (comet.transform.position, m_planetoid.transform.position, Color.red);
        RaycastHit hit;
        if (Physics.Linecast (comet.transform.position, m_planetoid.transform.position, out hit, surfaceLayermask)) {

            gameStateAudio.PlayOneShot (AudioManager.instance.impact, 0.3f);

            // Turns the crater's up axis onto the surface normal, then spins it by a random angle
            // around its own up axis so craters do not all line up.
            var crater = Instantiate (craterPrefab, hit.point, Quaternion.FromToRotation (Vector3.up, hit.normal));
            crater.transform.Rotate (0f, Random.Range (0f, 360f), 0f);
            crater.transform.SetParent (planetSurfaceMesh);

            m_planetoid.craters.Add (crater);
        }
        else {
            Debug.Log ("Can't place crater! ");
        }
        
        if (state != GameState.Playing) return;

        if (!invincible) {
            m_currentHP -= comet.impactDamage;
            
            GameUI.instance.UpdateHealth (m_currentHP);
        }
      
        // Runs even when invincible. Failure starts only once, since the state then leaves Playing
        // and later hits return at the check above.
        if (m_currentHP <= 0) {
            // Bad end state , restart game
            ChangeState (GameState.PlayingToFailureScreen);
        }
    }

    /// <summary>
    /// Returns the active Wave components on wavesInstance and all its descendants, itself
    /// included, in hierarchy order. Returns null when no instance is set.
    /// </summary>
    public Wave[] GetWaves () {
        if (wavesInstance != null) {
            return wavesInstance.GetComponentsInChildren<Wave> (); // could also use .GetChild
        }
        return null;
    }

    // spawn the next wave after waiting for the previous wave to be completed 
    public void SpawnNextWave () {
        if(!autoSpawnNextWave) return;

        if (state != GameState.Playing) {
            return;
        }
        var sb = new StringBuilder();
        float maxRoll = 0f;
        // The flat random pick survives only if no roll beats 0, for example when every wave's
        // weight is zero at this difficulty.
        var highestWave = m_waves[Random.Range(0, m_waves.Length)];
        sb.AppendLine("Flat random choice: " + highestWave.name);
        foreach (var wave in m_waves) {
            // Each weight blends the wave's normal curve and event curve by eventChance. With
            // eventChance 0.25, normal 0.8 and event 0.4, p is 0.6 and e is 0.1, so the roll is
            // uniform in [0, 0.7]. The highest roll wins, so heavier waves win more often but not
            // always.
            var probability = wave.probabilityOverDifficulty.Evaluate(difficulty) * (1f - eventChance);
            var eventChanceEvaluation = wave.eventWeightOverDifficulty.Evaluate(difficulty) * eventChance;
            var roll = Random.value * Mathf.Clamp01(probability + eventChanceEvaluation);
            sb.AppendFormat("Info: {0}, p: {1}, e: {2}, roll: {3}\n", wave.name, probability, eventChanceEvaluation, roll);
            if (roll > maxRoll) {
                maxRoll = roll;
                highestWave = wave;
            }
        }
        sb.AppendFormat("Choice: {0}, max roll: {1}\n", highestWave.name, maxRoll);
        Debug.Log(sb.ToString());

        if (highestWave.resetEventChance) {
            eventChance = 0f;
        }

        SpawnWave (highestWave);
    }

    /// <summary>
    /// Ignored when there are no waves or the index is past the end.
    /// </summary>
    public void SpawnWave (int i) {
        if (m_waves != null && i < m_waves.Length) {
            SpawnWave (m_waves [i]);
        }
    }

    /// <summary>
    /// The wave coroutine runs on this behaviour, so StopAllCoroutines on failure ends it.
    /// </summary>
    public void SpawnWave (Wave wave) {
        StartCoroutine (wave.Run ());
    }

    /// <summary>
    /// Angle 0 points right and 90 points up, measured from the world origin. Each axis radius is
    /// the bound extent plus distance. With extents (10, 6), distance 5 and angle 90, the spawn is
    /// at about (0, 11).
    /// </summary>
    public Comet SpawnComet (Comet prefab, float angle, float distance, Vector2 target) {
        var extents = worldBounds.extents;
        // calculates point on an ellipse scaled by the camera size
        float rad = angle * Mathf.Deg2Rad;
        var randomOffscreenPosition = new Vector2 (
            (distance + extents.x) * Mathf.Cos (rad), 
            (distance + extents.y) * Mathf.Sin (rad));
        
        return SpawnComet (prefab, randomOffscreenPosition, target);
    }

    /// <summary>
    /// Outside Playing it logs an error but still spawns. When target equals position, the
    /// normalized direction is zero and the comet starts at rest.
    /// </summary>
    public Comet SpawnComet (Comet prefab, Vector2 position, Vector2 target) {
        if (state != GameState.Playing) {
            Debug.LogError ("Trying to spawn comet but the game is not in the playing state...", this.gameObject);
        }

        var newComet = Instantiate (prefab, position, Quaternion.identity);

        var indicator = Instantiate (offscreenIndicatorPrefab);

        // The indicator measures from the planet center as it is at spawn time.
        indicator.origin = planetCenter.position;
        indicator.transformToTrack = newComet.transform;

        var normalizedTrajectory = (target - position).normalized;
        newComet.rigidbody2D.velocity = normalizedTrajectory * newComet.initialSpeed;
        newComet.offscreenIndicator = indicator;

        m_activeComets.Add (newComet);
        return newComet;
    }

    public void Shake () {
        m_screenShaker.Shake (Random.Range (minImpactShake, maxImpactShake), impactShakeTime);
    }

    public void IncrementScore (int points) {
        score += points;
        GameUI.instance.DisplayScore (score);
    }

    /// <summary>
    /// Cached in Awake from the main camera. Used for the Menu and InGame camera moves in
    /// ChangeState.
    /// </summary>
    private CameraMover m_cameraMover;
}

/// <summary>
/// TitleScreenToPlaying and FailureScreenToPlaying last while a camera move runs. That move's
/// callback is what enters Playing.
/// </summary>
public enum GameState {
    TitleScreen, // from the very first load (active), each click on the title screen goes to the tutorial
    TitleScreenToPlaying, // from the tutorial state to active (each start via restart gets to this state) 
    Playing,

    PlayingToFailureScreen, // from active to the failure screen
    FailureScreen, // failure screen state
    FailureScreenToPlaying,
}

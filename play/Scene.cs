using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Builds the game's scene in code (no Unity scene file is written here), then drives it as a player
// would: taps and drags through the mouse or touches, time in frames of 1/60 s, and the screen as text.
public class Scene
{
	public const int OrbLayer = 8, SurfaceLayer = 9;
	public const float FrameTime = 1f / 60f;

	public bool touch;
	public Camera camera;
	public GameManager gameManager;
	public GameUI ui;
	public AudioManager audioManager;
	public Planetoid planet;
	public Comet smallCometPrefab, bigCometPrefab;
	public Orb orbPrefab;
	public ModalPanel[] coveringPanels;

	public static Scene Load()
	{
		var scene = new Scene();
		Host.LoadScene(scene.Build);
		return scene;
	}

	static GameObject Make(string name, GameObject parent = null, float scale = 1f, float x = 0f, float y = 0f)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		go.transform.localScale = new Vector3(scale, scale, scale);
		return go;
	}

	static void Look(GameObject go, Color color)
	{
		go.AddComponent<MeshRenderer>().sharedMaterial.SetColor("_Color", color);
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static Gradient Fade(Color from, Color to)
	{
		return new Gradient { colorKeys = new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) } };
	}

	void Build()
	{
		var impact = ImpactPrefab();
		var popup = PopupPrefab();
		smallCometPrefab = CometPrefab("Comet", 1f, 1, 1, 1, 3f, false, impact, popup);
		bigCometPrefab = CometPrefab("Big Comet", 2f, 3, 2, 3, 2f, true, impact, popup);
		orbPrefab = OrbPrefab();

		var shatter = Make("Planet Shatter");
		var pieces = shatter.AddComponent<PlanetShatter>();
		pieces.minExplosionForce = 2f;
		pieces.maxExplosionForce = 4f;
		pieces.randomSpin = 2f;
		shatter.AddComponent<DestroyAfterDelay>().delay = 5f;
		for (int i = 0; i < 4; i++)
		{
			var piece = Make("Piece", shatter, 2f, i % 2 == 0 ? -2f : 2f, i < 2 ? -2f : 2f);
			piece.AddComponent<Rigidbody>();
			Look(piece, new Color(0.3f, 0.6f, 0.3f));
		}
		Host.Prefab(shatter);
		var planetPrefab = Host.Prefab(Planet(shatter));

		var crater = Make("Crater", null, 0.5f);
		Look(crater, new Color(0.2f, 0.2f, 0.2f));
		Host.Prefab(crater);

		var indicatorObject = Make("Offscreen Indicator");
		var scaleTo = indicatorObject.AddComponent<ScaleTo>();
		scaleTo.targetScale = 1f;
		scaleTo.snappiness = 8f;
		var indicator = indicatorObject.AddComponent<OffscreenIndicator>();
		indicator.arrow = Make("Arrow", indicatorObject);
		indicator.arrow.AddComponent<Image>().color = new Color(1f, 0.6f, 0f);
		indicator.maxShowDistance = 30f;
		indicator.minShowDistance = 10f;
		indicator.arrowPlacementRadius = 9f;
		indicator.minArrowScale = 0.3f;
		indicator.minArrowColor = new Color(1f, 0.6f, 0f, 0.2f);
		Host.Prefab(indicator);

		// the main camera, at its "Menu" preset
		var cameraObject = Make("Main Camera", null, 1f, 0f, -4f);
		cameraObject.transform.position = new Vector3(0f, -4f, -10f);
		camera = cameraObject.AddComponent<Camera>();
		camera.orthographicSize = 6f;
		var drag = cameraObject.AddComponent<DragHandler>();
		drag.prefab = orbPrefab.gameObject;
		drag.aimThreshold = 1f;
		drag.aimLength = 3f;
		drag.mask = 1 << OrbLayer;
		drag.ratchetingInterval = 15f;
		drag.enabled = false;
		cameraObject.AddComponent<WorldBounds>().scorePrefab = popup;
		cameraObject.AddComponent<Shaker>();
		var mover = cameraObject.AddComponent<CameraMover>();
		mover.cameraPositions = new[] {
			new CameraPosition { name = "Menu", orthoSize = 6f, position = new Vector3(0f, -4f, -10f) },
			new CameraPosition { name = "InGame", orthoSize = 10f, position = new Vector3(0f, 0f, -10f) },
		};
		mover.animationTime = 1f;
		mover.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		var audioObject = Make("AudioManager");
		audioManager = audioObject.AddComponent<AudioManager>();
		audioManager.click = Clip("click");
		audioManager.slowDown = Clip("slow down");
		audioManager.speedUp = Clip("speed up");
		audioManager.orbDecay = Clip("orb decay");
		audioManager.orbPop = Clip("orb pop");
		audioManager.orbPulse = Clip("orb pulse");
		audioManager.orbFire = Clip("orb fire");
		audioManager.success = Clip("success");
		audioManager.woosh = Clip("woosh");
		audioManager.blowups.AddRange(new[] { Clip("blowup 1"), Clip("blowup 2") });
		audioManager.explosions.AddRange(new[] { Clip("explosion 1"), Clip("explosion 2") });
		audioManager.impacts.AddRange(new[] { Clip("impact 1"), Clip("impact 2") });
		audioManager.rumbles.AddRange(new[] { Clip("rumble 1"), Clip("rumble 2") });

		planet = Planet(shatter);

		var managerObject = Make("GameManager");
		gameManager = managerObject.AddComponent<GameManager>();
		gameManager.gameStateAudio = managerObject.AddComponent<AudioSource>();
		gameManager.gameStart = Clip("game start");
		gameManager.gameOver = Clip("game over");
		gameManager.autoSpawnNextWave = true;
		gameManager.autoScaleDifficulty = true;
		gameManager.autoScaleEventChance = true;
		gameManager.difficulty = 1f;
		gameManager.cometPrefab = smallCometPrefab;
		gameManager.bigCometPrefab = bigCometPrefab;
		gameManager.offscreenIndicatorPrefab = indicator;
		gameManager.craterPrefab = crater;
		gameManager.planetPrefab = planetPrefab;
		gameManager.planetSurfaceMesh = planet.destroyOnShatter[0].transform;
		gameManager.surfaceLayermask = 1 << SurfaceLayer;
		gameManager.maxConcurrentOrbs = 3;
		gameManager.startHP = 3;
		gameManager.minImpactShake = 0.1f;
		gameManager.maxImpactShake = 0.3f;
		gameManager.impactShakeTime = 0.3f;
		var waves = Make("Waves", managerObject);
		waves.AddComponent<Waves>();
		gameManager.wavesInstance = waves;
		Radial(waves, "Small Radial", 2, 0, false, AnimationCurve.Linear(0f, 1f, 5f, 0.3f), AnimationCurve.Linear(0f, 0f, 1f, 0f));
		Radial(waves, "Mixed Radial", 2, 1, false, AnimationCurve.Linear(0f, 0.2f, 5f, 1f), AnimationCurve.Linear(0f, 0f, 1f, 0f));
		Side(waves, "Left Side", true);
		Side(waves, "Right Side", false);
		Radial(waves, "Comet Shower", 5, 0, true, AnimationCurve.Linear(0f, 0f, 1f, 0f), AnimationCurve.Linear(0f, 1f, 1f, 1f));

		var uiObject = Make("UI");
		ui = uiObject.AddComponent<GameUI>();
		ui.inGameDisplay = Panel(uiObject, "In-Game Display", false, 0.3f);
		var bar = Make("HP Bar", ui.inGameDisplay.gameObject);
		ui.healthBar = bar.AddComponent<HPBar>();
		ui.healthBar.hpBar = Make("Fill", bar).AddComponent<Image>();
		ui.healthBar.hpColors = Fade(Color.red, new Color(0f, 1f, 0f));
		ui.scoreText = Make("Score", ui.inGameDisplay.gameObject).AddComponent<Text>();
		ui.tapToBeginPanel = Panel(uiObject, "Tap To Begin", true, 0.5f);
		var title = Make("Title", ui.tapToBeginPanel.gameObject);
		title.AddComponent<Text>().text = "Tap to begin";
		var bob = title.AddComponent<FloatUpAndDown>();
		bob.amplitude = 0.5f;
		bob.frequency = 2f;
		ui.failurePanel = Panel(uiObject, "Failure", false, 0.5f);
		ui.finalScoreText = Make("Final Score", ui.failurePanel.gameObject).AddComponent<Text>();
		Make("Again", ui.failurePanel.gameObject).AddComponent<Text>().text = "Tap to play again";
		ui.tapToBeginPanel.HideStartEvent.AddListener(ui.OnTapToBeginPanelHideStart);
		ui.failurePanel.HideStartEvent.AddListener(ui.OnFailurePanelHideStart);
		coveringPanels = new[] { ui.tapToBeginPanel, ui.failurePanel };

		var stars = Make("Starfield");
		stars.AddComponent<ParticleSystem>();
		stars.AddComponent<Starfield>();
	}

	static ModalPanel Panel(GameObject ui, string name, bool enableInput, float fadeDuration)
	{
		var panel = Make(name, ui).AddComponent<ModalPanel>();
		panel.enableInput = enableInput;
		panel.fadeDuration = fadeDuration;
		return panel;
	}

	void Radial(GameObject waves, string name, int small, int big, bool resetEventChance, AnimationCurve probability, AnimationCurve eventWeight)
	{
		var wave = Make(name, waves).AddComponent<RadialWave>();
		wave.smallCometPrefab = smallCometPrefab;
		wave.bigCometPrefab = bigCometPrefab;
		wave.minCometSpawnAngle = 20f;
		wave.maxCometSpawnAngle = 160f;
		wave.minCometSpawnDistance = 1f;
		wave.maxCometSpawnDistance = 4f;
		wave.cometTargetJitter = new Vector2(2f, 1f);
		wave.smallCometCount = small;
		wave.bigCometCount = big;
		wave.duration = 5f;
		wave.resetEventChance = resetEventChance;
		wave.probabilityOverDifficulty = probability;
		wave.eventWeightOverDifficulty = eventWeight;
	}

	void Side(GameObject waves, string name, bool leftToRight)
	{
		var wave = Make(name, waves).AddComponent<SideWave>();
		wave.smallCometPrefab = smallCometPrefab;
		wave.bigCometPrefab = bigCometPrefab;
		wave.leftToRight = leftToRight;
		wave.spawnDistanceMin = new Vector2(1f, 4f);
		wave.spawnDistanceMax = new Vector2(2f, 7f);
		wave.targetDistanceMin = new Vector2(0f, 4f);
		wave.targetDistanceMax = new Vector2(0f, 7f);
		wave.smallComets = 3;
		wave.durationBetweenComets = 0.6f;
		wave.duration = 3f;
		wave.probabilityOverDifficulty = AnimationCurve.Linear(0f, 0.5f, 5f, 0.6f);
		wave.eventWeightOverDifficulty = AnimationCurve.Linear(0f, 0f, 1f, 0f);
	}

	static Planetoid Planet(GameObject shatter)
	{
		var go = Make("Planet", null, 8f);
		go.AddComponent<CircleCollider2D>();
		var scaleTo = go.AddComponent<ScaleTo>();
		scaleTo.initialScale = 8f;
		scaleTo.targetScale = 8f;
		scaleTo.snappiness = 2f;
		var planet = go.AddComponent<Planetoid>();
		planet.secondsUntilShatter = 2f;
		planet.shatterPrefab = shatter;
		planet.shaker = go.AddComponent<Shaker>();
		var surface = Make("Surface", go);
		surface.layer = SurfaceLayer;
		surface.AddComponent<SphereCollider>();
		surface.AddComponent<RotateContinuously>().RotationPerSecond = new Vector3(0f, 0f, 5f);
		Look(surface, new Color(0.3f, 0.6f, 0.3f));
		Make("Light", surface).AddComponent<CompensateForRotation>();
		planet.atmosphere = Make("Atmosphere", go, 1.2f);
		Look(planet.atmosphere, new Color(0.4f, 0.6f, 1f, 0.5f));
		planet.smolderEmitter = Make("Smoulder", go).AddComponent<ParticleSystem>();
		var shockwave = Make("Shockwave", go, 0.1f);
		shockwave.AddComponent<Shockwave>();
		shockwave.AddComponent<CircleCollider2D>().isTrigger = true;
		planet.destroyOnShatter = new[] { surface, planet.atmosphere };
		return planet;
	}

	static CometImpact ImpactPrefab()
	{
		var go = Make("Comet Impact");
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		Look(go, new Color(1f, 0.6f, 0.2f));
		var impact = go.AddComponent<CometImpact>();
		impact.secondsToAnimate = 1f;
		impact.chainReactionThreshold = 0.5f;
		impact.destroyWhenDone = true;
		impact.scaleOverTime = AnimationCurve.Linear(0f, 0.5f, 1f, 1f);
		impact.scaleMultiplier = 3f;
		impact.colorOverLifetime = Fade(Color.white, Color.clear);
		return Host.Prefab(impact);
	}

	static ScorePopup PopupPrefab()
	{
		var go = Make("Score Popup");
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<Billboard>();
		var popup = go.AddComponent<ScorePopup>();
		popup.lifetime = 1f;
		popup.easeScale = AnimationCurve.Linear(0f, 0.5f, 1f, 1f);
		popup.textMesh = Make("Text", go).AddComponent<TextMesh>();
		popup.textShadow = Make("Shadow", go).AddComponent<TextMesh>();
		return Host.Prefab(popup);
	}

	static Comet CometPrefab(string name, float scale, int hp, int damage, int score, float speed, bool immune, CometImpact impact, ScorePopup popup)
	{
		var go = Make(name, null, scale);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>();
		go.AddComponent<AudioSource>();
		go.AddComponent<TimeDilator>();
		go.AddComponent<TrailRenderer>().time = 1f;
		go.AddComponent<IgnoreTemporarily>();
		var trajectory = go.AddComponent<TrajectoryIndicator>();
		trajectory.lineRenderer = go.AddComponent<LineRenderer>();
		trajectory.maxLength = 4f;
		trajectory.distance = 1f;
		Look(Make("Mesh", go), new Color(0.8f, 0.9f, 1f));
		Make("Shadow", go).AddComponent<Projector>();
		var comet = go.AddComponent<Comet>();
		comet.explosionPrefab = impact;
		comet.scorePrefab = popup;
		comet.maxHP = hp;
		comet.impactDamage = damage;
		comet.scoreValue = score;
		comet.initialSpeed = speed;
		comet.immuneToOrb = immune;
		return Host.Prefab(comet);
	}

	static Orb OrbPrefab()
	{
		var go = Make("Orb", null, 0.1f);
		go.layer = OrbLayer;
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<AudioSource>();
		Look(Make("Mesh", go), new Color(0.5f, 0.8f, 1f, 0.5f));
		var orb = go.AddComponent<Orb>();
		orb.scale = 3f;
		orb.scaleVariation = 1f;
		orb.snappiness = 5f;
		orb.innerTimeScale = 0.3f;
		orb.exitTimeScale = 1f;
		orb.timeScaleSnappinessIn = 5f;
		orb.timeScaleSnappinessOut = 3f;
		orb.maxEnergy = 5f;
		orb.energyChargeRate = 2f;
		orb.materialInterpolation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		return Host.Prefab(orb);
	}

	// One frame with the pointer at a world point, as the mouse or as finger 0.
	void Pointer(Vector3 world, TouchPhase phase)
	{
		var pixels = Camera.main.WorldToScreenPoint(world);
		if (touch) Host.SetTouches(new Touch { fingerId = 0, position = pixels, phase = phase });
		else Host.SetMouse(pixels, phase != TouchPhase.Ended);
		Host.Frame(FrameTime);
	}

	// Press and release; the release also clicks the panel that covers the screen, as its button would.
	public void Tap(float x, float y)
	{
		Pointer(new Vector3(x, y), TouchPhase.Began);
		Pointer(new Vector3(x, y), TouchPhase.Ended);
		foreach (var panel in coveringPanels)
			if (panel.gameObject.activeInHierarchy) panel.OnClick();
	}

	public void Drag(float x1, float y1, float x2, float y2)
	{
		Pointer(new Vector3(x1, y1), TouchPhase.Began);
		for (int i = 1; i <= 10; i++)
			Pointer(Vector3.Lerp(new Vector3(x1, y1), new Vector3(x2, y2), i / 10f), TouchPhase.Moved);
		Pointer(new Vector3(x2, y2), TouchPhase.Ended);
	}

	public void Wait(float seconds)
	{
		for (int i = (int)System.Math.Round(seconds / FrameTime); i > 0; i--) Host.Frame(FrameTime);
	}

	public static bool Shows(ModalPanel panel)
	{
		var graphic = panel.GetComponentInChildren<Graphic>();
		return panel.gameObject.activeInHierarchy && graphic != null && graphic.canvasRenderer.GetAlpha() > 0f;
	}

	public string Show()
	{
		var text = new StringBuilder();
		text.AppendLine($"state {gameManager.state}, score {ui.scoreText.text}, hp bar {ui.healthBar.hpBar.fillAmount:0.00}, time {Time.time:0.0}");
		var panels = new[] { ui.tapToBeginPanel, ui.inGameDisplay, ui.failurePanel }.Where(Shows).Select(p => p.name);
		text.AppendLine("panels: " + string.Join(", ", panels));
		if (Shows(ui.failurePanel)) text.AppendLine(ui.finalScoreText.text);
		foreach (var p in Object.FindObjectsOfType<Planetoid>())
			text.AppendLine($"planet {p.transform.position} scale {p.transform.localScale.x:0.00}");
		foreach (var c in Object.FindObjectsOfType<Comet>().Where(c => c.GetComponentInChildren<MeshRenderer>().enabled))
			text.AppendLine($"{c.name} {c.transform.position} speed {c.speed:0.00} hp {c.hp}");
		foreach (var o in Object.FindObjectsOfType<Orb>())
		{
			var turn = o.transform.rotation * new Vector3(1f, 0f, 0f);
			text.AppendLine($"orb {o.transform.position} scale {o.transform.localScale.x:0.00} rotation {Mathf.Atan2(turn.y, turn.x) * Mathf.Rad2Deg:0} energy {o.energy:0.00}");
		}
		foreach (var p in Object.FindObjectsOfType<ScorePopup>())
			text.AppendLine($"popup {p.transform.position} {p.textMesh.text}");
		foreach (var i in Object.FindObjectsOfType<OffscreenIndicator>())
			text.AppendLine($"indicator {i.transform.position} scale {i.transform.localScale.x:0.00} arrow {i.arrow.transform.localScale.x:0.00}");
		return text.ToString();
	}
}

/*
 * Drives the scene through taps, drags, touches and waits, spawning comets and drawing orbs at
 * chosen points, and checks the game's state, camera, UI, sound cues and log lines against fixed
 * expectations. Every test starts from a freshly loaded scene with the same random seed, so counts
 * of popups, explosions and wave lines are exact. Sound cues are printed lines beginning with ♪,
 * matched as whole lines through Count or by regular expression over the full log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job of ../shared/JOBS.md, through the scene as play/ builds and drives it.
public class JobTests : GameTest
{
	Comet Small => scene.smallCometPrefab;
	Comet Big => scene.bigCometPrefab;

	// Three comets strike the planet at once; the game starts with 3 HP.
	void StrikeThrice()
	{
		// Each comet starts 8 units from the centre and heads straight at it. J12 shows that one
		// such comet has struck within 1.3 s, so the three hits together take all 3 HP.
		Spawn(Small, 0f, 8f, 0f, 0f);
		Spawn(Small, 8f, 0f, 0f, 0f);
		Spawn(Small, -8f, 0f, 0f, 0f);
		scene.Wait(1.3f);
	}

	// An orb drawn in the comet's way, and time for the comet to reach into it.
	(Orb, Comet) OrbHoldingComet(float seconds)
	{
		Play();
		// The orb sits at (−10, 6) and the comet starts 4 units to its left, aimed along y = 6
		// toward (30, 6), so it runs straight into the orb's centre.
		var orb = Draw(-10f, 6f);
		var comet = Spawn(Small, -14f, 6f, 30f, 6f);
		scene.Wait(seconds);
		return (orb, comet);
	}

	[Fact]
	public void J01_StartsOnTheTitleScreen()
	{
		// Title framing: the camera is at y −4 with size 6, and the in-game display and failure
		// panel start fully transparent, with the largest alpha among their graphics at 0.
		Assert.Equal(GameState.TitleScreen, game.state);
		Near(new Vector3(0f, -4f, -10f), scene.camera.transform.position);
		Assert.Equal(6f, scene.camera.orthographicSize);
		Assert.True(Scene.Shows(scene.ui.tapToBeginPanel));
		Assert.Equal(0f, Alpha(scene.ui.inGameDisplay));
		Assert.Equal(0f, Alpha(scene.ui.failurePanel));
	}

	[Fact]
	public void J02_TapToBegin()
	{
		scene.Tap(0f, 0f);
		Assert.Equal(GameState.TitleScreenToPlaying, game.state);
		Assert.Equal(1, Count("♪ woosh"));
		scene.Wait(0.5f);
		// Half of the 1.1 s move: size 8 is midway between the title's 6 and the play size of 10.
		Near(8f, scene.camera.orthographicSize, 0.2f);
		scene.Wait(0.6f);
		Assert.Equal(GameState.Playing, game.state);
		Near(new Vector3(0f, 0f, -10f), scene.camera.transform.position);
		Assert.Equal("0", scene.ui.scoreText.text);
		Assert.Equal(1f, scene.ui.healthBar.hpBar.fillAmount);
		Assert.True(game.enableInput);
		// A half-width of 10 × 16 / 9 ≈ 17.78 is the half-height of 10 stretched to a 16:9 aspect.
		Near(10f * 16f / 9f, game.worldBounds.extents.x);
		Near(10f, game.worldBounds.extents.y);
		Assert.Equal(1, Count("♪ game start"));
		Assert.Contains("Running wave: ", Log);
		scene.Wait(0.3f);
		Assert.Equal(1f, Alpha(scene.ui.inGameDisplay));
	}

	[Fact]
	public void J03_WavesOfComets()
	{
		Play(waves: true);
		// By the time Play returns, the log holds exactly five Info lines and one Choice line.
		Assert.Equal(5, Regex.Matches(Log, "Info: ").Count);
		Assert.Single(Regex.Matches(Log, "Choice: "));
		Assert.True(game.activeCometCount > 0);
		float difficulty = game.difficulty, eventChance = game.eventChance;
		scene.Wait(6f);
		Assert.True(Regex.Matches(Log, "Running wave: ").Count >= 2);
		// Over the next 6 s, with at least one more wave, difficulty must rise by 0.3 and the
		// event chance by 0.06, each to within 0.01.
		Near(difficulty + 0.3f, game.difficulty, 0.01f);
		Near(eventChance + 0.06f, game.eventChance, 0.01f);
	}

	[Fact]
	public void J04_OffscreenIndicator()
	{
		Play();
		var comet = Spawn(Small, 0f, 20f, 0f, 0f);
		scene.Wait(0.1f);
		var indicator = comet.offscreenIndicator;
		var arrow = indicator.arrow.GetComponent<Image>();
		// t is 0 with the comet 30 units up and 1 at 10 units. With the comet just under y 20, t
		// is just over 0.5, so the arrow's scale should be about 0.65 and its alpha about 0.6.
		float distance = comet.transform.position.y, t = (30f - distance) / 20f;
		// The indicator is pinned at y 9, inside the top edge of the view's half-height of 10, and
		// its arrow points straight up toward the comet.
		Near(new Vector3(0f, 9f, 0f), indicator.transform.position);
		Near(Vector3.up, arrow.transform.rotation * Vector3.up);
		Near(0.3f + 0.7f * t, arrow.transform.localScale.x, 0.02f);
		Near(0.2f + 0.8f * t, arrow.color.a, 0.02f);
		Assert.True(indicator.transform.localScale.x > 0.3f);
		// By 3.6 s the indicator must be shrinking toward scale 0, and by 6.6 s it must be
		// destroyed.
		scene.Wait(3.5f);
		Assert.Equal(0f, indicator.GetComponent<ScaleTo>().targetScale);
		scene.Wait(3f);
		Assert.True(indicator == null);
	}

	[Fact]
	public void J05_DrawAnOrb()
	{
		Play();
		// One tap places the orb at once. Draw adds a 1 s wait, giving each orb time to settle on
		// a target scale between 3 and 4.
		scene.Tap(5f, 5f);
		var first = Object.FindObjectOfType<Orb>();
		Near(new Vector3(5f, 5f, 0f), first.transform.position);
		Assert.InRange(first.targetScale, 3f, 4f);
		scene.Wait(0.1f);
		Assert.Equal(1, Count("♪ orb pulse"));
		Draw(-5f, 5f);
		Draw(5f, -5f);
		Assert.Equal(0, Count("♪ orb decay"));
		// The fourth orb sets the first one's target scale to 0 with a single decay cue, so three
		// orbs remain once the first is destroyed within 2 s.
		Draw(-5f, -5f);
		Assert.Equal(1, Count("♪ orb decay"));
		Assert.Equal(0f, first.targetScale);
		scene.Wait(2f);
		Assert.True(first == null);
		Assert.Equal(3, Object.FindObjectsOfType<Orb>().Length);
	}

	[Fact]
	public void J06_TurnAndAimAnOrb()
	{
		var (orb, comet) = OrbHoldingComet(2f);
		var before = comet.transform.position - orb.transform.position;
		// The drag starts 1 unit right of the orb's centre (−10, 6) and ends 1 unit above it. That
		// is a quarter turn to 90° with four click cues, and an aim vector of start minus end, (1,
		// −1).
		scene.Drag(-9f, 6f, -10f, 7f);
		Near(90f, orb.targetRotation, 0.5f);
		Assert.Equal(4, Count("♪ click"));
		Assert.True(orb.isAiming);
		Near(new Vector3(1f, -1f, 0f), orb.aimVector);
		// (2√2 − 1) / 4 ≈ 0.457 for a drag √2 long.
		Near((2f * Mathf.Sqrt(2f) - 1f) / 4f, orb.aimStrength, 0.01f);
		scene.Wait(1.5f);
		Near(Vector3.up, comet.trajectory, 0.01f);
		var after = comet.transform.position - orb.transform.position;
		// The comet's course must have turned to straight up, leaving it within 0.2 of the orb's
		// centre in x.
		Assert.True(Mathf.Abs(after.x) < 0.2f && after.y < before.x + 0.6f, $"{before} turned to {after}");
	}

	[Fact]
	public void J07_PopAnOrb()
	{
		var (orb, comet) = OrbHoldingComet(1.5f);
		Assert.True(orb.energy > 0f);
		// Tapping the orb's centre pops it. Its collider goes off at once, and the comet's speed
		// boost equals the energy the orb had stored.
		scene.Tap(-10f, 6f);
		Assert.False(orb.GetComponent<Collider2D>().enabled);
		Assert.Equal(1, Count("♪ orb fire"));
		Assert.Equal(1, Count("♪ orb decay"));
		Assert.Equal(0f, orb.targetScale);
		Near(orb.energy, comet.speedBoost, 0.001f);
		scene.Wait(1f);
		Assert.True(orb.transform.localScale.x < 0.1f);
		// The orb shrinks below 0.1 within 1 s and is destroyed by 2.1 s, while the comet runs at
		// its initial speed plus the boost.
		scene.Wait(1.1f);
		Assert.True(orb == null);
		Near(comet.initialSpeed + comet.speedBoost, comet.speed, 0.01f);
	}

	[Fact]
	public void J08_OrbSlowsComets()
	{
		var (orb, comet) = OrbHoldingComet(2f);
		Assert.Equal(1, Count("♪ slow down"));
		// Inside the orb the comet must run at 0.3 × 0.3 = 0.09 of its initial speed.
		Near(comet.initialSpeed * 0.3f * 0.3f, comet.speed, 0.01f);
		Assert.True(orb.energy > 0f);
		var material = orb.GetComponentInChildren<MeshRenderer>().material;
		Assert.True(material.GetFloat("_Amplitude") > 0.01f);
		var line = comet.trajectoryIndicator;
		Assert.True(line.length > 0f);
		Near(line.length, Vector3.Distance(line.lineRenderer.GetPosition(0), line.lineRenderer.GetPosition(1)), 0.01f);
		// This places the comet 3 units right of the orb's centre. Within 0.1 s the orb's energy
		// must drop to 0 and pass into a positive boost.
		comet.transform.position = new Vector3(-7f, 6f, 0f);
		scene.Wait(0.1f);
		float boost = comet.speedBoost;
		Assert.True(boost > 0f);
		Assert.Equal(0f, orb.energy);
		scene.Wait(2f);
		// Two seconds on, the speed must settle at the initial speed plus the boost, to three
		// decimal places, and the trajectory line must shrink to zero length.
		Assert.Equal(comet.initialSpeed + boost, comet.speed, 3);
		Assert.Equal(0f, line.length);
	}

	[Fact]
	public void J09_CometHitsComet()
	{
		Play();
		// a starts at x 10 heading right and b at x 14 heading left, so they meet in between. Both
		// must die within 0.6 s, giving two explosion cues, two impacts and a single + 1 popup.
		var a = Spawn(Small, 10f, 0f, 30f, 0f);
		var b = Spawn(Small, 14f, 0f, 0f, 0f);
		scene.Wait(0.6f);
		foreach (var comet in new[] { a, b })
		{
			Assert.True(comet.hp <= 0);
			Assert.Equal(0f, comet.speed);
			Assert.False(comet.GetComponentInChildren<MeshRenderer>().enabled);
		}
		Assert.Equal(2, Regex.Matches(Log, "♪ explosion").Count);
		Assert.Equal(2, Object.FindObjectsOfType<CometImpact>().Length);
		Assert.Equal("+ 1", Object.FindObjectsOfType<ScorePopup>().Single().textMesh.text);
		scene.Wait(1f);
		Assert.True(a == null && b == null);
	}

	[Fact]
	public void J10_ChainReaction()
	{
		Play();
		// The two moving comets collide beside three still ones at (10.5, 1), (10.5, −1) and
		// (10.5, −2.5). The blasts must chain so that popups + 1 to + 4 appear, for a score of 1 +
		// 2 + 3 + 4 = 10.
		Spawn(Small, 10f, 0f, 30f, 0f);
		Spawn(Small, 13f, 0f, 0f, 0f);
		Spawn(Small, 10.5f, 1f, 0f, 0f, still: true);
		Spawn(Small, 10.5f, -1f, 0f, 0f, still: true);
		Spawn(Small, 10.5f, -2.5f, 0f, 0f, still: true);
		scene.Wait(1f);
		var popups = Object.FindObjectsOfType<ScorePopup>().Select(p => p.textMesh.text).OrderBy(t => t);
		Assert.Equal(new[] { "+ 1", "+ 2", "+ 3", "+ 4" }, popups);
		Assert.Equal("10", scene.ui.scoreText.text);
	}

	[Fact]
	public void J11_CometLeavesTheScreen()
	{
		Play();
		// Starting at x 16, inside the half-width of about 17.78, the comet counts as entered at
		// once. Heading right, it must leave within 1.1 s and score one point, with its popup
		// between x 10 and 12.
		var comet = Spawn(Small, 16f, 0f, 30f, 0f);
		scene.Wait(0.1f);
		Assert.True(comet.hasEnteredBounds);
		scene.Wait(1f);
		Assert.False(comet.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(0f, comet.speed);
		Assert.Equal(1, Count("♪ success"));
		var popup = Object.FindObjectOfType<ScorePopup>();
		Assert.Equal("+ 1", popup.textMesh.text);
		Assert.InRange(popup.transform.position.x, 10f, 12f);
		Assert.Equal("1", scene.ui.scoreText.text);
		Assert.Empty(Regex.Matches(Log, "♪ rumble"));
		// A big comet starting at x 19.5, beyond the edge, and heading inward must give exactly
		// one rumble cue.
		Spawn(Big, 19.5f, 5f, 0f, 5f);
		scene.Wait(0.5f);
		Assert.Single(Regex.Matches(Log, "♪ rumble"));
	}

	[Fact]
	public void J12_CometHitsThePlanet()
	{
		Play();
		var comet = Spawn(Small, 0f, 8f, 0f, 0f);
		scene.Wait(1.3f);
		var crater = scene.planet.craters.Single();
		// The crater lies 4 units above the centre, on the comet's line. With 3 HP, one hit leaves
		// the bar at 2/3 and its red channel at 1/3.
		Near(new Vector3(0f, 4f, 0f), crater.transform.position, 0.1f);
		Assert.Single(Regex.Matches(Log, "♪ impact"));
		Near(2f / 3f, scene.ui.healthBar.hpBar.fillAmount, 0.001f);
		Near(1f / 3f, scene.ui.healthBar.hpBar.color.r, 0.001f);
		Assert.Single(Regex.Matches(Log, "♪ explosion"));
		Assert.Single(Object.FindObjectsOfType<CometImpact>());
		Assert.False(comet.GetComponentInChildren<MeshRenderer>().enabled);
	}

	[Fact]
	public void J13_GameOver()
	{
		Play();
		var orb = Draw(-12f, 6f);
		// The bystander's target is its own start point. Both it and the orb must be cleared by
		// the game over.
		var bystander = Spawn(Small, 12f, 6f, 12f, 6f);
		StrikeThrice();
		// Right after the third hit the game is leaving play. Input and world bounds are off, and
		// the final score reads SCORE 0.
		Assert.Equal(GameState.PlayingToFailureScreen, game.state);
		Assert.False(game.enableInput);
		Assert.False(game.worldBounds.enabled);
		Assert.Equal(1, Count("♪ game over"));
		Assert.Equal("SCORE 0", scene.ui.finalScoreText.text);
		Assert.True(scene.planet.smolderEmitter.isPlaying);
		var surface = scene.planet.destroyOnShatter[0].GetComponent<MeshRenderer>().material;
		// 1.1 s later the camera is back at the title framing. The failure panel appears only
		// after the planet has shattered into four moving, spinning pieces, a second after that.
		scene.Wait(1.1f);
		Near(new Vector3(0f, -4f, -10f), scene.camera.transform.position);
		Assert.False(Scene.Shows(scene.ui.inGameDisplay));
		Assert.True(surface.GetColor("_Color").g < 0.3f);
		Assert.False(Scene.Shows(scene.ui.failurePanel));
		scene.Wait(1f);
		var pieces = Object.FindObjectOfType<PlanetShatter>().GetComponentsInChildren<Rigidbody>();
		Assert.Equal(4, pieces.Length);
		Assert.All(pieces, p => Assert.True(p.velocity.magnitude > 0f && p.angularVelocity.magnitude > 0f));
		Assert.Single(Regex.Matches(Log, "♪ blowup"));
		Assert.False(bystander.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.Equal(0f, orb.targetScale);
		Assert.True(Scene.Shows(scene.ui.failurePanel));
	}

	[Fact]
	public void J14_PlayAgain()
	{
		Play();
		StrikeThrice();
		// After 3 s the failure screen is up. The tap restarts play, and the newest Planetoid
		// starts below scale 1 and grows past 5 by the time play resumes.
		scene.Wait(3f);
		float difficulty = game.difficulty;
		game.autoSpawnNextWave = true;
		scene.Tap(0f, 0f);
		Assert.Equal(GameState.FailureScreenToPlaying, game.state);
		var planet = Object.FindObjectsOfType<Planetoid>().Last();
		scene.Wait(Scene.FrameTime);
		Assert.True(planet.transform.localScale.x < 1f);
		scene.Wait(1.1f);
		Assert.Equal(GameState.Playing, game.state);
		Assert.Equal(10f, scene.camera.orthographicSize);
		Assert.True(planet.transform.localScale.x > 5f);
		Assert.Equal("0", scene.ui.scoreText.text);
		Assert.Equal(1f, scene.ui.healthBar.hpBar.fillAmount);
		// The new run must start at half the previous difficulty.
		Near(difficulty / 2f, game.difficulty, 0.01f);
		Assert.Single(Regex.Matches(Log, "Running wave: "));
		game.autoSpawnNextWave = false;
		// A second loss must run the whole failure sequence again, giving two blowup cues and the
		// panel shown once more.
		scene.Wait(2f);
		StrikeThrice();
		Assert.Equal(GameState.PlayingToFailureScreen, game.state);
		scene.Wait(2.2f);
		Assert.Equal(2, Regex.Matches(Log, "♪ blowup").Count);
		Assert.True(Scene.Shows(scene.ui.failurePanel));
	}

	[Fact]
	public void J15_Score()
	{
		Play();
		Spawn(Small, 17f, 0f, 30f, 0f);
		ScorePopup popup = null;
		// Steps one frame at a time until the popup exists, so its starting height is read before
		// it rises.
		while (popup == null) { scene.Wait(Scene.FrameTime); popup = Object.FindObjectOfType<ScorePopup>(); }
		Assert.Equal("1", scene.ui.scoreText.text);
		float y = popup.transform.position.y;
		scene.Wait(0.5f);
		// Over 0.5 s the popup rises 1.5 units and scales to its easing curve's value at 0.5. It
		// is gone by 1.05 s, and the score stays at 1.
		Near(y + 1.5f, popup.transform.position.y);
		Near(popup.easeScale.Evaluate(0.5f), popup.transform.localScale.x, 0.02f);
		scene.Wait(0.55f);
		Assert.True(popup == null);
		Assert.Equal("1", scene.ui.scoreText.text);
	}

	[Fact]
	public void J16_ScreenShake()
	{
		Play();
		var start = scene.camera.transform.position;
		game.Shake();
		scene.Wait(Scene.FrameTime);
		// One frame after Shake the camera must be displaced by between 0.001 and maxImpactShake,
		// and it must be back exactly in place after impactShakeTime.
		Assert.InRange(Vector3.Distance(start, scene.camera.transform.position), 0.001f, game.maxImpactShake);
		scene.Wait(game.impactShakeTime);
		Assert.Equal(start, scene.camera.transform.position);
	}

	[Fact]
	public void J17_CameraPresets()
	{
		var mover = scene.camera.GetComponent<CameraMover>();
		bool arrived = false;
		// At 0.5 s the move from the title framing (size 6, y −4) is halfway: size 8 and y −2.
		mover.MoveToByName("InGame", () => arrived = true);
		Assert.Equal(1, Count("♪ woosh"));
		scene.Wait(0.5f);
		Near(8f, scene.camera.orthographicSize, 0.1f);
		Near(-2f, scene.camera.transform.position.y, 0.1f);
		// arrived must be true by the end of the Menu move, and the woosh count must stay at one.
		mover.MoveToByName("Menu", null);
		scene.Wait(0.6f);
		Assert.True(arrived);
		Assert.Equal(10f, scene.camera.orthographicSize);
		Assert.Equal(1, Count("♪ woosh"));
		// An unknown name logs an error and the pause notice, and the camera must stay at (0, 0,
		// −10).
		mover.MoveToByName("Nowhere");
		Assert.Contains("Error: Can't find cameraPosition name: Nowhere", Log);
		Assert.Contains("(the editor would pause here)", Log);
		scene.Wait(0.5f);
		Assert.Equal(new Vector3(0f, 0f, -10f), scene.camera.transform.position);
	}

	[Fact]
	public void J18_VariedSounds()
	{
		var sounds = scene.audioManager;
		foreach (var (read, list) in new (System.Func<AudioClip>, System.Collections.Generic.List<AudioClip>)[] {
			(() => sounds.blowup, sounds.blowups), (() => sounds.explosion, sounds.explosions),
			(() => sounds.impact, sounds.impacts), (() => sounds.rumble, sounds.rumbles) })
			Assert.Equal(list.OrderBy(c => c.name), Enumerable.Range(0, 40).Select(_ => read()).Distinct().OrderBy(c => c.name));
	}

	[Fact]
	public void J19_SceneBehaviours()
	{
		// Before play, after 0.3 s, the title text must have left y 0 and the starfield's
		// particles must be paused. The starfield must have turned by −Time.time degrees and the
		// planet surface by 5 × Time.time degrees, while its CompensateForRotation child stays
		// upright.
		var title = scene.ui.tapToBeginPanel.GetComponentInChildren<Text>().transform;
		var stars = Object.FindObjectOfType<Starfield>();
		scene.Wait(0.3f);
		Assert.NotEqual(0f, title.position.y);
		Assert.True(stars.GetComponent<ParticleSystem>().isPaused);
		Near(Quaternion.AngleAxis(-Time.time, Vector3.forward) * Vector3.up, stars.transform.rotation * Vector3.up, 0.001f);
		var surface = scene.planet.destroyOnShatter[0].transform;
		Near(Quaternion.AngleAxis(5f * Time.time, Vector3.forward) * Vector3.up, surface.rotation * Vector3.up, 0.001f);
		Near(Vector3.up, surface.GetComponentInChildren<CompensateForRotation>().transform.rotation * Vector3.up, 0.001f);

		Play();
		var comet = Spawn(Small, 17f, 0f, 30f, 0f);
		var indicator = comet.offscreenIndicator.transform;
		scene.Wait(0.1f);
		Assert.InRange(indicator.localScale.x, 0.1f, 0.9f);
		scene.Wait(0.8f);
		var popup = Object.FindObjectOfType<Billboard>().transform;
		// The popup's billboard must face along the direction from itself to the camera.
		Near((scene.camera.transform.position - popup.position).normalized, popup.rotation * Vector3.forward, 0.01f);

		// A fresh copy of the shatter prefab must still exist at 4.9 s and be gone by 5.1 s.
		var shatter = Object.Instantiate(scene.planet.shatterPrefab);
		scene.Wait(4.9f);
		Assert.True(shatter != null);
		scene.Wait(0.2f);
		Assert.True(shatter == null);
	}

	[Fact]
	public void J20_IgnoreAColliderForAWhile()
	{
		Play();
		// Both comets are aimed at their own start points. b is moved to 0.5 from a only after the
		// 1 s ignore begins, so neither is hit at 0.9 s, and both must die once the ignore lapses.
		var a = Spawn(Small, 10f, 5f, 10f, 5f);
		var b = Spawn(Small, 10f, -5f, 10f, -5f);
		scene.Wait(0.1f);
		a.GetComponent<IgnoreTemporarily>().IgnoreCollider(b.GetComponent<CircleCollider2D>(), 1f);
		b.transform.position = new Vector3(10f, 5.5f, 0f);
		scene.Wait(0.9f);
		Assert.True(a.hp == 1 && b.hp == 1);
		scene.Wait(0.2f);
		Assert.True(a.hp <= 0 && b.hp <= 0);
	}

	[Fact]
	public void J21_ComponentLookUps()
	{
		// GetComponentSafe returns the game's AudioSource. For a missing component it gives null,
		// logs an error and prints the pause notice. GetOrAddComponent adds a component once and
		// then returns that same one.
		Assert.Same(game.gameStateAudio, game.GetComponentSafe<AudioSource>());
		Assert.Null(game.GetComponentSafe<Rigidbody2D>());
		Assert.Contains("Error: Failed to get component of type UnityEngine.Rigidbody2D", Log);
		Assert.Contains("(the editor would pause here)", Log);
		var body = game.GetOrAddComponent<Rigidbody2D>();
		Assert.NotNull(body);
		Assert.Same(body, game.GetOrAddComponent<Rigidbody2D>());
	}

	[Fact]
	public void J22_SpawnAWaveByIndex()
	{
		Play();
		// Wave index 4 runs Comet Shower with five comets. Index 5 must start no wave and leave
		// the count at five.
		game.SpawnWave(4);
		Assert.Contains("Running wave: Comet Shower", Log);
		Assert.Equal(5, game.activeCometCount);
		game.SpawnWave(5);
		Assert.Single(Regex.Matches(Log, "Running wave: "));
		Assert.Equal(5, game.activeCometCount);
	}

	[Fact]
	public void Touches_EachFingerItsOwnDrag()
	{
		// Finger 2 goes down on the title screen and stays down, stationary. Fingers 0 and 1 begin
		// and end at their own points, and only those two must draw orbs, each at its own finger's
		// position.
		scene.touch = true;
		Host.SetTouches(new Touch { fingerId = 2, phase = TouchPhase.Began });
		Host.Frame(Scene.FrameTime);
		Play();
		Vector2 Pixels(float x, float y) => scene.camera.WorldToScreenPoint(new Vector3(x, y));
		Host.SetTouches(new Touch { fingerId = 2, phase = TouchPhase.Stationary },
			new Touch { fingerId = 0, position = Pixels(5f, 5f), phase = TouchPhase.Began },
			new Touch { fingerId = 1, position = Pixels(-5f, 5f), phase = TouchPhase.Began });
		Host.Frame(Scene.FrameTime);
		Host.SetTouches(new Touch { fingerId = 1, position = Pixels(-5f, 5f), phase = TouchPhase.Ended },
			new Touch { fingerId = 0, position = Pixels(5f, 5f), phase = TouchPhase.Ended });
		Host.Frame(Scene.FrameTime);
		var orbs = Object.FindObjectsOfType<Orb>();
		Assert.Equal(2, orbs.Length);
		Near(new Vector3(5f, 5f, 0f), orbs[0].transform.position);
		Near(new Vector3(-5f, 5f, 0f), orbs[1].transform.position);
		scene.Wait(1f);
		// Once the orbs have grown, a drag from the right of orb 0 to above it turns that orb a
		// quarter turn, and a tap on orb 1 pops it.
		scene.Drag(6f, 5f, 5f, 6f);
		Near(90f, orbs[0].targetRotation, 0.5f);
		scene.Tap(-5f, 5f);
		Assert.Equal(0f, orbs[1].targetScale);
	}
}

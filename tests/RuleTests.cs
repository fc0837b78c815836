/*
 * Tests the game's rules from the GameTest base, using its game and scene objects and its helpers.
 * Each test sets fields, starts play, spawns waves or comets and advances time with scene.Wait. It
 * then checks the objects in the scene and the text in Log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the jobs rest on, related cases together.
public class RuleTests : GameTest
{
	/// <summary>
	/// Shortcuts for the comet prefabs passed to Spawn.
	/// </summary>
	Comet Small => scene.smallCometPrefab;
	Comet Big => scene.bigCometPrefab;

	[Fact]
	public void WaveChoice_WeighsDifficultyAndEventChance()
	{
		game.SpawnNextWave();
		Play();
		game.SpawnNextWave();
		// Until autoSpawnNextWave is set, neither call logs a choice.
		Assert.DoesNotContain("Choice: ", Log);

		game.autoSpawnNextWave = true;
		game.difficulty = 0f;
		game.eventChance = 0.5f;
		game.SpawnNextWave();
		// Each wave logs its weight p and its event weight e, here with difficulty 0 and
		// eventChance 0.5.
		Assert.Contains("Info: Small Radial, p: 0.5, e: 0,", Log);
		Assert.Contains("Info: Mixed Radial, p: 0.1, e: 0,", Log);
		Assert.Contains("Info: Comet Shower, p: 0, e: 0.5,", Log);
		for (int i = 0; i < 10; i++)
		{
			game.eventChance = 0f;
			game.SpawnNextWave();
		}
		Assert.Empty(Regex.Matches(Log, "Choice: Comet Shower"));
		game.eventChance = 1f;
		game.SpawnNextWave();
		Assert.Contains("Choice: Comet Shower", Log);
		// Choosing the event wave resets eventChance to 0.
		Assert.Equal(0f, game.eventChance);
	}

	[Fact]
	public void RadialWave_SpawnsOnTheEllipseAimedAtThePlanet()
	{
		Play();
		game.SpawnWave(1);
		var comets = Object.FindObjectsOfType<Comet>();
		// Wave 1 spawns two small comets and one big comet.
		Assert.Equal(2, comets.Count(c => c.name == "Comet(Clone)"));
		Assert.Single(comets, c => c.name == "Big Comet(Clone)");
		var extents = game.worldBounds.extents;
		foreach (var comet in comets)
		{
			Vector2 p = comet.transform.position, v = comet.rigidbody2D.velocity.normalized;
			// Ellipse(d) is 1 on the bounds ellipse widened by d, below 1 inside it and above 1
			// outside it.
			float Ellipse(float d) => (p.x * p.x) / ((extents.x + d) * (extents.x + d)) + (p.y * p.y) / ((extents.y + d) * (extents.y + d));
			// The spawn point must lie between the ellipses widened by 1 and by 4, with a 0.001
			// tolerance: Ellipse(4) ≤ 1 ≤ Ellipse(1).
			Assert.InRange(1f, Ellipse(4f) - 0.001f, Ellipse(1f) + 0.001f);
			// With v normalized, |p×v| is the distance from the origin to the comet's line of
			// flight, so the line must pass within 4.5 of the planet.
			Assert.True(Mathf.Abs(p.x * v.y - p.y * v.x) < 4.5f, $"{p} heading {v} misses the planet");
		}
	}

	[Fact]
	public void SideWave_ComesFromOneEdgeOneByOne()
	{
		Play();
		var edge = game.worldBounds.extents.x;
		game.SpawnWave(2);
		var first = Object.FindObjectsOfType<Comet>().Single();
		// Wave 2 starts left of the left edge, moving right.
		Assert.True(first.transform.position.x < -edge && first.rigidbody2D.velocity.x > 0f);
		scene.Wait(0.5f);
		Assert.Single(Object.FindObjectsOfType<Comet>());
		scene.Wait(0.2f);
		// The second comet arrives between 0.5 s and 0.7 s after the first.
		Assert.Equal(2, Object.FindObjectsOfType<Comet>().Length);
		game.SpawnWave(3);
		var right = Object.FindObjectsOfType<Comet>().Last();
		// Wave 3 comes from the right edge, moving left.
		Assert.True(right.transform.position.x > edge && right.rigidbody2D.velocity.x < 0f);
	}

	[Fact]
	public void CometHit_DamagesTintsCompoundsScoreAndAwardsOnce()
	{
		Play();
		var small = Spawn(Small, 0f, 15f, 30f, 15f);
		var big = Spawn(Big, 2.2f, 15f, -30f, 15f);
		scene.Wait(0.2f);
		Assert.True(small.hp <= 0);
		Assert.Equal(2, big.hp);
		Assert.Equal(9, big.scoreValue);
		Near(0.6f, big.GetComponentInChildren<MeshRenderer>().material.GetColor("_Color").g, 0.001f);
		Assert.True(big.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.False(Object.FindObjectOfType<CometImpact>().canDestroyComets);
		Assert.Equal("+ 3", Object.FindObjectsOfType<ScorePopup>().Single().textMesh.text);
		// Award returns 1 for each comet and adds no second popup.
		Assert.Equal(1, small.Award());
		Assert.Equal(1, big.Award());
		Assert.Single(Object.FindObjectsOfType<ScorePopup>());
	}

	[Fact]
	public void Chain_OnlyDuringTheThresholdWindow()
	{
		Play();
		Spawn(Small, 10f, 0f, 30f, 0f);
		Spawn(Small, 13f, 0f, 0f, 0f);
		scene.Wait(0.4f);
		var impacts = Object.FindObjectsOfType<CometImpact>();
		Assert.Equal(2, impacts.Length);
		// Both impacts can destroy comets at 0.4 s.
		Assert.All(impacts, i => Assert.True(i.canDestroyComets));
		scene.Wait(0.5f);
		// By 0.9 s both have lost that ability.
		Assert.All(impacts, i => Assert.False(i.canDestroyComets));
		var late = Spawn(Small, 11.5f, 0.5f, 0f, 0f, still: true);
		scene.Wait(0.05f);
		// A comet placed by those expired impacts keeps its 1 hp and stays visible.
		Assert.True(late.hp == 1 && late.GetComponentInChildren<MeshRenderer>().enabled);
	}

	[Fact]
	public void DragHandler_CapsAimAndKeepsADeadzone()
	{
		Play();
		var orb = Draw(-10f, 6f);
		scene.Drag(-9f, 6f, -4f, 6f);
		Assert.True(orb.isAiming);
		// A 5-unit drag is capped at strength 1, and the aim points opposite the drag.
		Assert.Equal(1f, orb.aimStrength);
		Near(new Vector3(-5f, 0f, 0f), orb.aimVector);
		Assert.Equal(0f, orb.targetRotation, 3);
		scene.Drag(-10.5f, 6f, -10.6f, 6f);
		// A 0.1-unit drag falls inside the deadzone, so aiming stops and the scale targets 0.
		Assert.False(orb.isAiming);
		Assert.Equal(0f, orb.targetScale);
	}

	[Fact]
	public void OffscreenIndicator_HidesBeyondItsRange()
	{
		Play();
		var comet = Spawn(Small, 0f, 35f, 0f, 0f);
		scene.Wait(0.1f);
		var indicator = comet.offscreenIndicator;
		// At a height of 35 the comet is out of the indicator's range, so the indicator scales to
		// 0.
		Assert.Equal(0f, indicator.GetComponent<ScaleTo>().targetScale);
		Assert.Same(indicator.transform, indicator.transformToTrack);
	}

	[Fact]
	public void HPBar_HidesAtFullWhenAsked()
	{
		var bar = scene.ui.healthBar;
		bar.SetPercent(0.5f);
		bar.hideWhenHPFull = true;
		bar.SetPercent(1f);
		// With hideWhenHPFull set, a full bar hides.
		Assert.False(bar.hpBar.enabled);
		bar.SetPercent(0.25f);
		Assert.True(bar.hpBar.enabled);
		Assert.Equal(0.25f, bar.hpBar.fillAmount);
	}

	[Fact]
	public void PlanetHit_HarmlessOutsidePlayOrWhenInvincible()
	{
		Spawn(Small, 0f, 8f, 0f, 0f);
		scene.Wait(1.3f);
		// Spawning outside play only logs an error, so the planet keeps its single crater and full
		// health.
		Assert.Contains("Error: Trying to spawn comet but the game is not in the playing state", Log);
		Assert.Single(scene.planet.craters);
		Assert.Equal(GameState.TitleScreen, game.state);
		Assert.Equal(1f, scene.ui.healthBar.hpBar.fillAmount);

		Play();
		game.invincible = true;
		// Spawns comets at (8,0), (0,8) and (-8,0).
		for (int i = 0; i < 3; i++) Spawn(Small, 8f - 8f * i, i == 1 ? 8f : 0f, 0f, 0f);
		scene.Wait(1.3f);
		// Each hit adds a crater, but invincibility keeps health full and the game playing.
		Assert.Equal(4, scene.planet.craters.Count);
		Assert.Equal(GameState.Playing, game.state);
		Assert.Equal(1f, scene.ui.healthBar.hpBar.fillAmount);
	}
}

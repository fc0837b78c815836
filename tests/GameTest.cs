using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the scene that play/ builds, with a fixed seed, and reads what it printed.
public abstract class GameTest : IDisposable
{
	protected readonly Scene scene;
	protected readonly GameManager game;
	readonly StringWriter m_log = new StringWriter();
	readonly TextWriter m_console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(m_log);
		UnityEngine.Random.InitState(7);
		scene = Scene.Load();
		game = scene.gameManager;
	}

	protected string Log => m_log.ToString();

	protected int Count(string text) => Log.Split('\n').Count(line => line.Trim() == text);

	// The scripts' exceptions are logged and the game goes on, as in Unity; here they fail the test.
	public void Dispose()
	{
		Console.SetOut(m_console);
		Assert.DoesNotContain("Exception", Log);
	}

	// Taps the title panel and lets the camera arrive; no wave comes unless a test asks for one.
	protected void Play(bool waves = false)
	{
		game.autoSpawnNextWave = waves;
		scene.Tap(0f, 0f);
		scene.Wait(1.1f);
		Assert.Equal(GameState.Playing, game.state);
	}

	protected Comet Spawn(Comet prefab, float x, float y, float targetX, float targetY, bool still = false)
	{
		var comet = game.SpawnComet(prefab, new Vector2(x, y), new Vector2(targetX, targetY));
		if (still) comet.rigidbody2D.velocity = Vector2.zero;
		return comet;
	}

	protected Orb Draw(float x, float y)
	{
		scene.Tap(x, y);
		scene.Wait(1f);
		return UnityEngine.Object.FindObjectsOfType<Orb>().Last();
	}

	protected static float Alpha(ModalPanel panel) =>
		panel.GetComponentsInChildren<UnityEngine.UI.Graphic>().Max(g => g.canvasRenderer.GetAlpha());

	protected static void Near(float expected, float actual, float tolerance = 0.05f) =>
		Assert.InRange(actual, expected - tolerance, expected + tolerance);

	protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");
}

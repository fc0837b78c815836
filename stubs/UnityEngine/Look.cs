// A plain stand-in for the Unity engine, written from the game's calls and not copied from Unity:
// the camera, sound, and the look of things, kept as plain values that play/ can print.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main =>
			Host.s_objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(((p.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / orthographicSize + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Console.WriteLine("♪ " + clip?.name);
	}

	public class Material
	{
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source)
		{
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
		}
		public bool HasProperty(string name) => m_colors.ContainsKey(name) || m_floats.ContainsKey(name);
		public Color GetColor(string name) => m_colors.TryGetValue(name, out var c) ? c : default;
		public void SetColor(string name, Color value) => m_colors[name] = value;
		public float GetFloat(string name) => m_floats.TryGetValue(name, out var f) ? f : 0;
		public void SetFloat(string name, float value) => m_floats[name] = value;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material m_own;
		// The renderer's own copy, made on first use.
		public Material material => m_own ??= sharedMaterial = new Material(sharedMaterial);
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time;
		public bool autodestruct;
	}

	public class LineRenderer : Renderer
	{
		readonly Vector3[] m_positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => m_positions[index] = position;
		public Vector3 GetPosition(int index) => m_positions[index];
	}

	public class Projector : Behaviour { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public void Play() { isPlaying = true; isPaused = false; }
		public void Pause() { isPlaying = false; isPaused = true; }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	// The alpha a UI graphic is drawn with, faded over time.
	public class CanvasRenderer
	{
		float m_from = 1, m_to = 1, m_start, m_duration;
		public float GetAlpha() => m_duration <= 0 ? m_to : Mathf.Lerp(m_from, m_to, (Time.time - m_start) / m_duration);
		internal void Fade(float alpha, float duration)
		{
			m_from = GetAlpha();
			m_to = alpha;
			m_start = Time.time;
			m_duration = duration;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.Fade(alpha, duration);
	}

	public class Image : Graphic
	{
		public float fillAmount = 1;
	}

	public class Text : Graphic
	{
		public string text;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_calls.Add(call);
		public void Invoke()
		{
			foreach (var call in m_calls.ToArray()) call();
		}
	}
}

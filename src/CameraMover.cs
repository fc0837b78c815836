/*
 * Moves the camera between named presets of position and orthographic size. The coroutine eases
 * both values along a curve, plays a whoosh and runs an optional callback when it arrives.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraPosition
{
	public string name;
	public float orthoSize;
	public Vector3 position;
}

public class CameraMover : MonoBehaviour {

	public CameraPosition[] cameraPositions;
	public float animationTime;
	public AnimationCurve animationCurve;

	private System.Action m_moveCompleteAction;

	private Camera cam;

	/// <summary>
	/// Set while a move runs. MoveToByName drops new requests during that time instead of queuing
	/// them.
	/// </summary>
	private bool isMoving = false;

	void Awake()
	{
		cam = GetComponent<Camera>();
	}

	public void MoveToByName(string name, System.Action moveCompleteAction = null)
	{
		if (isMoving)
		{
			return;
		}

		foreach (var position in cameraPositions)
		{
			if (position.name == name)
			{
				// The callback is stored in a field so the coroutine can call it at the end. It is
				// replaced only when a preset with this name exists.
				m_moveCompleteAction = moveCompleteAction;
				StartCoroutine(MoveToPosition(position));
				return;
			}
		}

		Debug.LogError("Can't find cameraPosition name: " + name); 
		Debug.Break();
	}

	private IEnumerator MoveToPosition(CameraPosition endPosition)
	{
		float totalTime = animationTime;
		float time = 0;
		float t = 0;
		CameraPosition startPosition = new CameraPosition();
		startPosition.position = cam.transform.position;
		startPosition.orthoSize = cam.orthographicSize;

		GameManager.instance.gameStateAudio.PlayOneShot(AudioManager.instance.woosh);

		isMoving = true;
		while (t < 1)
		{
			time += Time.deltaTime;
			// The curve maps the elapsed fraction to a blend weight. The loop stops only once that
			// weight reaches 1, for example at time equal to animationTime on a curve ending at 1.
			t = animationCurve.Evaluate(time / totalTime);
			cam.transform.position = Vector3.Lerp(startPosition.position, endPosition.position, t);
			cam.orthographicSize = Mathf.Lerp(startPosition.orthoSize, endPosition.orthoSize, t);

			yield return null;
		}
		cam.transform.position = endPosition.position;
		cam.orthographicSize = endPosition.orthoSize;
		// isMoving is cleared before the callback, so the callback may start another move.
		isMoving = false;

		if (m_moveCompleteAction != null)
		{
			Debug.Log("Move to " + endPosition.name + " complete");
			m_moveCompleteAction();
		}
	}
}

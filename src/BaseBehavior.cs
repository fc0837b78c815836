/*
 * Gives subclasses two component lookups: one reports a missing component loudly, and the other
 * creates the component when it is absent.
 */
using UnityEngine;

// Base class for classes that want to make use of `GetComponentSafe`
public class BaseBehavior : MonoBehaviour {

	/**
	 * Like `GetComponent`, but logs an error and pauses the editor if
	 * it fails to return a component
	 */
	public T GetComponentSafe<T>() where T:Component
	{
		T component = GetComponent<T>();

		if (component == null)
		{
			Debug.LogError("Failed to get component of type " + typeof(T).ToString(), gameObject);
			// The editor pauses so the failure is seen at once, but the caller still receives null
			// and must cope with it.
			Debug.Break();
		}

		return component;
	}

	/**
	 * Like `GetComponent` but adds the component if not found
	 */
	public T GetOrAddComponent<T>() where T:Component
	{
		T component = GetComponent<T>();

		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}

		return component;
	}

}

/*
 * Turns touch or mouse input into orb drags keyed by finger id. Each frame first updates every
 * drag's phase and world position, then acts on each drag. A new drag either grabs an orb on the
 * mask layers or spawns a fresh orb from the prefab. Moving sets aim and rotation on the orb, and
 * releasing near the start pops a grabbed orb. Finished drags are removed after the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragHandler : MonoBehaviour {

	/**
	 * Base drag type class - just holds onto some game object that should be moved in relation to the drag
	 */
	private class Drag
	{
		public GameObject instance;
		/// <summary>
		/// True when the drag grabbed an existing orb and false when it spawned one. Only grabbed
		/// orbs can be popped.
		/// </summary>
		public bool inherited;
		/// <summary>
		/// The phase stays "Began" until the pointer moves or lifts, so this flag keeps the orb
		/// search to the first frame.
		/// </summary>
		public bool found;
		public Vector3 start;
		public Vector3 current;
		public Vector3 origin;
		public float rotation;
		public Orb handler;
		public string phase;
		/// <summary>
		/// The rotation at which the last click sound played.
		/// </summary>
		public float interval; //rotation
	}

	public GameObject prefab;
	public float aimThreshold;
	public float aimLength;

	//only drag objects that we find on our mask
	public LayerMask mask;

	//the increment we click aiming with...
	public float ratchetingInterval;

	//hacky-sackin' drag definitions
	private Dictionary<int, Drag> m_drags = new Dictionary<int, Drag>();

	//float of tolerance around the original drag
	public float deadzone = 0.30f;

	//float - how quickly an orb will turn
	public float snappiness = 4.0f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//generate drag/touches... abstraction needed :/
		if (Input.touchSupported)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				Touch touch = Input.GetTouch(i);
				int fingerId = touch.fingerId;
				Vector3 location = Camera.main.ScreenToWorldPoint(touch.position);
				TouchPhase phase = touch.phase;
				
				Drag drag;

				if (phase == TouchPhase.Began)
				{
					if (m_drags.ContainsKey(fingerId))
					{
						// A new touch on a reused finger id replaces any leftover drag.
						m_drags.Remove(fingerId);
					}

					//begin was called last frame, we want to record our delta
					drag = new Drag();
					m_drags.Add(fingerId, drag);
					
					drag.phase = "Began";
					
					//on mouse down, our start and current idea of where our drag is the same
					drag.current = location;
				}
				else if (m_drags.ContainsKey(fingerId))
				{
					// Other phases reuse the drag stored when the finger began. Stationary touches
					// keep their phase but still update their position.
					drag = m_drags[fingerId];
					
					if (phase == TouchPhase.Moved)
					{
						drag.phase = "Moved";
					}
					if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
					{
						drag.phase = "Ended";
					}
					
					drag.current = location;
				}
			}
		}
		else
		{
			// The mouse uses button 0 and also uses 0 as its key, so it fills the same drag table
			// as touches.
			int fingerId = 0;
			Vector3 location = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			Drag drag;
			
			if (Input.GetMouseButtonDown(fingerId))
			{
				if (m_drags.ContainsKey(fingerId))
				{
					m_drags.Remove(fingerId);
				}
				
				//fake a new touch
				//begin was called last frame, we want to record our delta
				drag = new Drag();

				m_drags.Add(fingerId, drag);
				
				drag.phase = "Began";
				
				//on mouse down, our start and current idea of where our drag is the same
				drag.current = location;
			}
			else if (m_drags.ContainsKey(fingerId))
			{
				drag = m_drags[fingerId];
				
				// A held button marks the drag as Moved even without motion, so aim and rotation
				// are recomputed on every held frame.
				if (Input.GetMouseButton(fingerId))
				{
					drag.phase = "Moved";
				}
				if (Input.GetMouseButtonUp(fingerId))
				{
					drag.phase = "Ended";
				}
				
				drag.current = location;
			}
		}
		
		List<int> cleanupKeys = new List<int>();
		//handle dragging and indicator drawing
		foreach (KeyValuePair<int, Drag> entry in m_drags)
		{
			Drag drag = entry.Value;
			int fingerId = entry.Key;
			Vector3 current = drag.current;
			
			//begin is for new drags
			if (drag.phase == "Began" && ! drag.found)
			{
				//cast on our mask
				RaycastHit2D hitObject = Physics2D.Raycast(current, Vector2.zero, Mathf.Infinity, mask.value);
				
				//we hit an orb
				if (hitObject.collider != null)
				{
					//we're going to be doing inverse kinematics for an existing orb
					drag.instance = hitObject.collider.gameObject;
					drag.handler = drag.instance.GetComponent<Orb>();
					drag.origin = drag.instance.transform.position;
					
					drag.start = current;
					// A grabbed orb's current target rotation becomes the base for turning it
					// further.
					drag.rotation = drag.handler.targetRotation;
					drag.inherited = true;
				}//if we hit nothing, draw a new orb!
				else
				{
					drag.start = current;
					drag.origin = current;
					drag.instance = Instantiate(prefab,
					                            new Vector3(current.x,current.y,0.0f),
					                            Quaternion.identity);
					
					drag.handler = drag.instance.GetComponent<Orb>();
					
					// Gives the new orb a random size between scale and scale + scaleVariation.
					drag.handler.targetScale = drag.handler.scale +
										drag.handler.scaleVariation * Random.value;

					drag.rotation = -90;
					drag.inherited = false;
				}
				
				drag.found = true; //search here, you dingus!
			}
			
			//we moved our touch / mouse
			if (drag.phase == "Moved")
			{
				// Aim is twice the drag distance, so moving 0.5 units gives an aim of 1.
				float aim = Vector2.Distance(current, drag.start) * 2;
				
				if (aim > aimThreshold)
				{
					// With aimThreshold 1, aimLength 3 and aim 3, strength is (3-1)/(1+3) = 0.5.
					// It is capped at 1.
					float strength = Mathf.Min((aim - aimThreshold) / (aimThreshold + aimLength), 1.0f);
					// The aim points opposite the drag, like pulling back a slingshot.
					Vector3 trajectory = (current - drag.start) * -1;
					
					drag.handler.aimVector = trajectory;
					drag.handler.aimStrength = strength;
					drag.handler.isAiming = true;
				}
				
				if (aim > deadzone)
				{
					//find delta for uh... something else
					float zalpha = Mathf.Atan2(current.y - drag.origin.y, current.x - drag.origin.x) -
						Mathf.Atan2(drag.start.y - drag.origin.y, drag.start.x - drag.origin.x);
					
					//rotate about the z axis
					float newrotation = drag.rotation + zalpha * Mathf.Rad2Deg;
					
					// The rotation is not wrapped, so it can grow past 360 degrees.
					drag.handler.targetRotation = newrotation;
					
					//ratchet rotation... but NOT with fmod, as it overflows!
					if (Mathf.Abs(drag.interval - newrotation) > ratchetingInterval)
					{
						drag.handler.PlayClick();
						drag.interval = newrotation;
					}
				}
				else
				{
					drag.handler.isAiming = false;
				}
			}
			
			if (drag.phase == "Ended")
			{
				float distance = Vector2.Distance(current, drag.start);

				//if we didn't move, just do the pop?
				if (distance < deadzone && drag.inherited)
				{
					//well, pop then
					drag.handler.Pop();
				}
				
				// Removal waits until after the loop because the dictionary cannot change while it
				// is being enumerated.
				cleanupKeys.Add(fingerId);
			}
		}
		
		//cleanup
		foreach (int fingerId in cleanupKeys)
		{
			m_drags.Remove(fingerId);
		}
	}
}

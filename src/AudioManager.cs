/*
 * Central store of sound clips, found through a static instance on first use. Each plural list
 * feeds a property that returns a random clip on every read, so repeated effects vary.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	public AudioClip click;
	public AudioClip slowDown;
	public AudioClip speedUp;
	public AudioClip orbDecay;
	public AudioClip orbPop;
	public AudioClip orbPulse;
	public AudioClip orbFire;
	public AudioClip success;
	public AudioClip woosh;

	public List<AudioClip> blowups;
	public List<AudioClip> explosions;
	public List<AudioClip> impacts;
	public List<AudioClip> rumbles;

	public AudioClip blowup
	{
		get {
			// Random.Range with int bounds excludes the upper one: with Count 3 the index is 0, 1
			// or 2. An empty list makes this read throw.
			return blowups[Random.Range(0, blowups.Count)];
		}
	}

	public AudioClip explosion
	{
		get {
			return explosions[Random.Range(0, explosions.Count)];
		}
	}

	public AudioClip impact
	{
		get {
			return impacts[Random.Range(0, impacts.Count)];
		}
	}

	public AudioClip rumble
	{
		get {
			return rumbles[Random.Range(0, rumbles.Count)];
		}
	}

	private static AudioManager s_instance;

	public static AudioManager instance {
		get {
			// The scene search runs only while the cache is empty, so only the first access pays
			// for the lookup.
			if (s_instance == null) {
				s_instance = FindObjectOfType<AudioManager>();
			}

			return s_instance;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
}

/*
 * Plays the planet's destruction. BlowUp stores a callback and starts a sequence that smolders and
 * shakes the planet. Over secondsUntilShatter it shrinks the atmosphere toward scale 0.5 and fades
 * every renderer that has a _Color property to black. It then destroys the listed children and
 * craters, spawns the shatter prefab, starts the shockwave, plays the blow-up sound, runs the
 * callback, and destroys the planet 8 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Planetoid : BaseBehavior {
    public float secondsUntilShatter;
    public ParticleSystem smolderEmitter;
    public GameObject shatterPrefab;
    public GameObject[] destroyOnShatter;
    public GameObject atmosphere;
    public Shaker shaker;

    private System.Action m_postExplodeAction;

    // crater marks on the planet
    public List<GameObject> craters = new List<GameObject>();

    public void BlowUp (System.Action postExplodeAction = null) {
        m_postExplodeAction = postExplodeAction;
        StartCoroutine (BlowUpSequence ());
    }

    IEnumerator BlowUpSequence () {
        smolderEmitter.Play ();
        shaker.Shake (1f, secondsUntilShatter);

        var atmosphereScale = atmosphere.transform.localScale.x;
        var renderers = GetComponentsInChildren<Renderer> ();
        var validRenderers = new List<Renderer> ();
        var startColors = new List<Color> ();
        // Only materials with _Color are faded. Their start colors are stored at matching indices,
        // which the fade loop relies on.
        foreach (var renderer in renderers) {
            if (renderer.material.HasProperty ("_Color")) {
                validRenderers.Add (renderer);
                startColors.Add (renderer.material.GetColor ("_Color"));
            }
        }

        // t is the elapsed time divided by secondsUntilShatter, and the loop yields each frame
        // until t reaches 1. The final pass may see t above 1, which both Lerps clamp to the end
        // values.
        float t = 0f, time = 0f;
        float totalTime = secondsUntilShatter;
        while (t < 1f) {
            time += Time.deltaTime;
            t = time / totalTime;
            var scale = Mathf.Lerp (atmosphereScale, 0.5f, t);
            atmosphere.transform.localScale = new Vector3 (scale, scale, scale);

            for (int i = 0; i < validRenderers.Count; i++) {
                var validRenderer = validRenderers [i];
                validRenderer.material.SetColor ("_Color", Color.Lerp (startColors [i], Color.black, t));
            }

            yield return null;
        }

        foreach (var child in destroyOnShatter) {
            Destroy (child);
        }

        Instantiate (shatterPrefab, transform.position, Quaternion.identity);

        // Looks up the scene object by its exact name.
        var shockwave = GameObject.Find ("Shockwave");
        foreach (var crater in craters) {
            Destroy (crater);
        }
        shockwave.GetComponent<Shockwave> ().expanding = true;

        GameManager.instance.gameStateAudio.PlayOneShot (AudioManager.instance.blowup);

        if (m_postExplodeAction != null) m_postExplodeAction ();

        Destroy (gameObject, 8f);
    }
}

/*
 * Places an arrow on the line from origin toward a tracked transform and points it at that
 * transform, fading and shrinking it as the target gets farther away. GameManager sets origin and
 * the target when it spawns a comet. Outside the show range, or once the target is gone, the
 * indicator tracks itself instead and sets its ScaleTo target to 0. Kill switches to self-tracking
 * and destroys the object a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffscreenIndicator : MonoBehaviour {

    public GameObject arrow;
    public Vector2 origin = Vector2.zero;
    private Transform _transformToTrack;
    public Transform transformToTrack {
        get {
            return _transformToTrack;
        }
        set {
            _transformToTrack = value;
        }
    }
    public float maxShowDistance, minShowDistance, arrowPlacementRadius;

    void Awake() {
        arrowImage = arrow.GetComponent<Image>();
        m_scaleTo = GetComponent<ScaleTo>();
        
        originalArrowScale = arrowImage.transform.localScale.x;
        originalArrowColor = arrowImage.color;
        arrowImage.color = Color.clear;
    }

    public float minArrowScale;
    public Color minArrowColor;
    private ScaleTo m_scaleTo;
    float originalArrowScale;
    Color originalArrowColor;
    Image arrowImage;
    void Update() {
        // A destroyed target compares equal to null in Unity, so the indicator stops following it.
        if (transformToTrack == null) {
            transformToTrack = this.transform;
        }
        float distance = Vector2.Distance(transformToTrack.position, origin);
        if (distance >= maxShowDistance || distance < minShowDistance) {
            transformToTrack = this.transform;
            m_scaleTo.targetScale = 0f;
            m_scaleTo.snappiness = 14f;
        }
        else {
            float paddingWidth = 2f; // there may be issues with the actual indicator going off the screen
            var trackedPosition = (Vector2)transformToTrack.position;
            var screenExtents = GameManager.instance.worldBounds.extents;
            // A Lerp factor of arrowPlacementRadius / distance puts the arrow that many units from
            // origin along the line. Radius 3 and distance 12 give a factor of 0.25.
            this.transform.position = Vector2.Lerp(origin, trackedPosition, arrowPlacementRadius / distance);
            // Only x is clamped, keeping the arrow paddingWidth units inside the horizontal
            // bounds.
            this.transform.position = new Vector2(Mathf.Clamp(this.transform.position.x, -screenExtents.x+paddingWidth, screenExtents.x-paddingWidth), this.transform.position.y);

            // track orb
            var dir = (transformToTrack.position - arrowImage.transform.position);
            var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            // artwork is drawn to face UP so need to subtract 90 degrees
            arrowImage.transform.rotation = Quaternion.AngleAxis(angle-90f, Vector3.forward);

            // Because max comes first, InverseLerp maps maxShowDistance to 0 and minShowDistance
            // to 1, so closer targets get the full color and scale. With max 20 and min 5, a
            // distance of 12.5 gives t = 0.5.
            float t = Mathf.InverseLerp(maxShowDistance, minShowDistance, distance);
            arrowImage.color = Color.Lerp(minArrowColor, originalArrowColor, t);
            float scale = Mathf.Lerp(minArrowScale, originalArrowScale, t);
            arrowImage.transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    public void Kill() {
        transformToTrack = this.transform;
        Destroy(gameObject, 1f);
    }
}

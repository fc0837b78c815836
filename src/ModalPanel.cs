/*
 * Fades a UI panel by cross-fading the alpha of every child Image and Text, and raises UnityEvents
 * when each fade starts and ends. Show activates the object, snaps alpha to 0, fades it to 1, and
 * enables input once the fade ends. Hide disables input at once, fades out, and deactivates the
 * object half a second after the fade. OnClick hides only while input is enabled, so clicks during
 * a fade-in are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ModalPanel : BaseBehavior {

    public bool enableInput;

    [Range (0f, 2f)] public float fadeDuration;

    public UnityEvent HideStartEvent;
    public UnityEvent HideCompleteEvent;

    public UnityEvent ShowStartEvent;
    public UnityEvent ShowCompleteEvent;

    public void OnClick() {
        if (enableInput) {
            Hide();
        }
    }

    public void Show() {
        ShowStartEvent.Invoke();
        gameObject.SetActive(true);
        SetAlpha(0f, 0f);
        SetAlpha(1f, fadeDuration);

        Invoke("OnShowComplete", fadeDuration);
    }

    public void Hide() {
        HideStartEvent.Invoke();
        enableInput = false;
        SetAlpha(0f, fadeDuration);

        Invoke("OnHideComplete", fadeDuration + 0.5f);
    }

    public void SetAlpha(float value, float duration) {
        var images = GetComponentsInChildren<Image>();
        foreach (var image in images) {
            if (image == null) continue;
            image.CrossFadeAlpha(value, duration, true);
        }

        var texts = GetComponentsInChildren<Text>();
        foreach (var text in texts) {
            text.CrossFadeAlpha(value, duration, true);
        }
    }

    void OnHideComplete() {
        HideCompleteEvent.Invoke();
        gameObject.SetActive(false);
    }

    void OnShowComplete() {
        enableInput = true;
        ShowCompleteEvent.Invoke();
    }
}

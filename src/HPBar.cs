/*
 * Shows health as a filled, gradient-colored image, hiding it at exactly full health when
 * hideWhenHPFull is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour {

    public Image hpBar;
    public Gradient hpColors;
    public bool hideWhenHPFull;

    public void SetPercent(float percent) {
        if (hideWhenHPFull && percent == 1f) {
            hpBar.enabled = false;
            return;
        }
        hpBar.enabled = true;
        hpBar.fillAmount = percent;
        hpBar.color = hpColors.Evaluate(percent);
    }
 
}

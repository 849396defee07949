/*
 * Turns SunShafts on with the given intensity and shaft colour, then tweens the threshold colour
 * from ColorFrom to ColorTo. It turns the effect off once that tween completes.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(UnityStandardAssets.ImageEffects.SunShafts))]
public class SunShaftManager : MonoBehaviour {
    [ContextMenu("test")]
    public void test () {
        // Context-menu test: white shafts at intensity 3, threshold from black to white over 2
        // seconds.
        StartSunShaft(3, Color.white, Color.black, Color.white, 2, Ease.InExpo);
    }

    public void StartSunShaft (float Intensity, Color ShaftColor, Color ColorFrom, Color ColorTo, float duration, Ease ease) {
        var bloom = GetComponent<UnityStandardAssets.ImageEffects.SunShafts>();
        bloom.enabled = true;
        bloom.sunShaftIntensity = Intensity;
        bloom.sunColor = ShaftColor;
        bloom.sunThreshold = ColorFrom;
        DOTween.To(() => bloom.sunThreshold, x => bloom.sunThreshold = x, ColorTo, duration)
            .SetEase(ease).OnComplete(() => {
                // The effect is switched off when the threshold tween finishes.
                bloom.enabled = false;
            })
            .Play();
    }
}

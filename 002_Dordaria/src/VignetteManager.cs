/*
 * Turns the vignette effect on and tweens its intensity from ThresholdFrom to ThresholdTo over the
 * duration, then turns the effect off once the tween completes.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration))]
public class VignetteManager : MonoBehaviour {
    [ContextMenu("test")]
    public void test () {
        // Context-menu test: intensity tweened from 0 to 10000 over 2 seconds with InExpo easing.
        StartBloom(0, 0, 10000, 2, Ease.InExpo);
    }

    public void StartBloom (float Intensity, float ThresholdFrom, float ThresholdTo, float duration, Ease ease) {
        var vignette = GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        vignette.enabled = true;
        vignette.intensity = ThresholdFrom;
        DOTween.To(() => vignette.intensity, x => vignette.intensity = x, ThresholdTo, duration)
            .SetEase(ease).OnComplete(() => {
                vignette.enabled = false;
            })
            .Play();
    }
}

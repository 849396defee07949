/*
 * Turns Bloom on with the given intensity and tweens its threshold from one value to another. It
 * turns Bloom off again once the tween completes, so the effect lasts only for the duration.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(UnityStandardAssets.ImageEffects.Bloom))]
public class BloomManager : MonoBehaviour {
    [ContextMenu("test")]
    public void test () {
        // Context-menu test: intensity 3, threshold from 0 to 1.5 over 2 seconds.
        StartBloom(3, 0, 1.5f, 2, Ease.InExpo);
    }

    public void StartBloom (float Intensity, float ThresholdFrom, float ThresholdTo, float duration, Ease ease) {
        var bloom = GetComponent<UnityStandardAssets.ImageEffects.Bloom>();
        bloom.enabled = true;
        bloom.bloomIntensity = Intensity;
        bloom.bloomThreshold = ThresholdFrom;
        DOTween.To(() => bloom.bloomThreshold, x => bloom.bloomThreshold = x, ThresholdTo, duration)
            .SetEase(ease).OnComplete(() => {
                // Turning Bloom off here ends the effect once the threshold reaches its final
                // value.
                bloom.enabled = false;
            })
            .Play();
    }
}

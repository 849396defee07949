// Stand-in for Unity's standard assets UnityStandardAssets.ImageEffects (Bloom, SunShafts,
// VignetteAndChromaticAberration; the package is not on this machine): camera effects that hold their settings
// and draw nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : MonoBehaviour
    {
        public float bloomIntensity;
        public float bloomThreshold;
    }

    public class SunShafts : MonoBehaviour
    {
        public Color sunColor = Color.white;
        public Color sunThreshold;
        public float sunShaftIntensity;
    }

    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
    }
}

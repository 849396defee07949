/*
 * Gives UI a fade-in or a dissolve. Go instantly hides every child Graphic and fades it back in
 * over 0.4 seconds. Fade and Show stamp a shared dissolve material with the current level time and
 * a speed, then put it on this object's Graphic.
 */
using CustomPrint;
using Dordaria.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Fungus {
    public class FungusBlendAnimation : MonoBehaviour {
        public void Go () {
            Graphic[] bs = GetComponentsInChildren<Graphic>();
            foreach (var b in bs) {
                // Snapping to 0 first makes the fade start from invisible, whatever the current
                // alpha.
                b.CrossFadeAlpha(0, 0, false);
                b.CrossFadeAlpha(1, 0.4f, false);
            }
        }

        public void Fade (float time) {
            Q.print(Time.time, Q.PrintType.ERROR);
            var m = GlobalConstants.BlendOut;
            // The start time is seconds since level load, the same clock the material gets on
            // every call.
            m.SetFloat("_StartTime", Time.timeSinceLevelLoad);
            m.SetFloat("_DissolveSpeed", time);
            GetComponent<Graphic>().material = m;
        }

        public void Show (float time) {
            Q.print(Time.time, Q.PrintType.ERROR);
            var m = GlobalConstants.BlendIn;
            m.SetFloat("_StartTime", Time.timeSinceLevelLoad);
            m.SetFloat("_DissolveSpeed", time);
            GetComponent<Graphic>().material = m;
        }

        [ContextMenu("show")]
        public void TestShow () { Show(3); }

        [ContextMenu("hide")]
        public void TestFade () { Fade(3); }
    }
}

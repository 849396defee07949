/*
 * Hides every child Graphic instantly on Awake and again on Start. FadeIn and FadeOut then tween
 * their alpha to 1 or 0 over 0.3 seconds, ignoring the time scale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class UIFader : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                g.CrossFadeAlpha(0, 0, true);
            }
        }

        private void Awake()
        {
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                g.CrossFadeAlpha(0, 0, true);
            }
        }

        public void FadeIn()
        {
            // Graphics are looked up again at each call, and inactive children are skipped.
            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                g.CrossFadeAlpha(1, 0.3f, true);
            }
        }
        public void FadeOut()
        {

            foreach (var g in GetComponentsInChildren<Graphic>())
            {
                g.CrossFadeAlpha(0, 0.3f, true);
            }
        }
    }

}

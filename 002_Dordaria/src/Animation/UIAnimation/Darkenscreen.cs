/*
 * Fades a black overlay Image in and out in 30 steps timed on real time, so the fades still run
 * when the time scale is zero. Instance finds the component in the scene on first use and caches
 * it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
namespace Dordaria.Animation.UIAnimation
{
    public class Darkenscreen : MonoBehaviour
    {
        static Darkenscreen instance;
        static public Darkenscreen Instance
        {
            get
            {
                // The Unity null check also catches a destroyed instance, so the scene is searched
                // again after a reload.
                if (instance == null)
                {
                    instance = FindObjectOfType<Darkenscreen>();
                }
                return instance;
            }
        }
        [SerializeField]
        Image img;
        private void Start()
        {
            img = GetComponent<Image>();
            f = 0.6f;
        }
        float f;
        /// <summary>
        /// f is the total alpha to add. Starting from alpha 0 with the default 0.6, each step adds
        /// 0.02 and the overlay ends at 0.6. A nonzero starting alpha is added on top.
        /// </summary>
        public void Darken(float f = 0.6f)
        {
            this.f = f;
            StartCoroutine(PDarken());
        }

        IEnumerator PDarken()
        {
            for (int i = 0; i < 30; i++)
            {
                img.color = new Vector4(0, 0, 0, img.color.a + f / 30);
                // Each of the 30 steps waits at least one frame, so the fade lasts at least 30
                // frames.
                yield return new WaitForSecondsRealtime(1 / 120f);
            }
            yield return null;
        }
        /// <summary>
        /// The current alpha becomes the amount to remove, so 30 steps of alpha/30 bring the
        /// overlay back to about zero whatever level it had reached.
        /// </summary>
        public void Lighted()
        {
            f = img.color.a;
            StartCoroutine(PLighted());
        }
        IEnumerator PLighted()
        {
            for (int i = 0; i < 30; i++)
            {
                img.color = new Vector4(0, 0, 0, img.color.a - f / 30);
                yield return new WaitForSecondsRealtime(1 / 120f);
            }
            yield return null;
        }
    }

}

/*
 * Debug overlay that shows the joined GlobalConstants.log while F2 is held down. Only the first
 * instance survives scene loads.
 */
using System.Collections.Generic;
using Dordaria.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.BetaOnly
{
    public class LogText : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances: the first one to wake persists, and any later one destroys its
        /// own GameObject.
        /// </summary>
        private static bool inited;

        public Text text;
        public GameObject logtext;
        public bool showing;
        public RectTransform content;

        private void Awake()
        {
            if (!inited)
                DontDestroyOnLoad(this);
            else
                Destroy(gameObject);
            inited = true;
        }

        private void Update()
        {
            if (showing)
            {
                string t = string.Empty;
                foreach (var s in GlobalConstants.log)
                {
                    t += s;
                }
                // Drops 100 characters from the front until at most 500 remain, so the newest text
                // stays: 730 becomes 630, then 530, then 430.
                while (t.Length > 500)
                {
                    t = t.Remove(0,100);
                }
                text.text = t;
                // Resizes the scroll content to the text height so that all of the text can be
                // scrolled.
                content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text.rectTransform.rect.height);
            }
            // Shown on key down and hidden on key up, so the overlay is visible only while F2 is
            // held.
            if(Input.GetKeyDown(KeyCode.F2))
            {
                logtext.SetActive(true);
                showing = true;
            }
            if (Input.GetKeyUp(KeyCode.F2))
            {
                logtext.SetActive(false);
                showing = false;
            }
        }
    }
}

/*
 * Shows a small info panel for an IMiniDescriptable. Show fills the name, a linked short
 * description and the full image, places the panel 3 units above the target, nudges it back inside
 * fixed world-space bounds using the lefttop and rightbot corner transforms, then activates it.
 * Hide simply deactivates it. FollowMouse and FadeHide hold an alternative mouse-following
 * placement and a timed fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using DG.Tweening;
using Dordaria.Tutorial;

namespace Dordaria.Other
{
    public class MiniCardInfo : MonoBehaviour
    {

        public Camera refcam;
        public Text cardname;
        public Text description;
        public RectTransform self;
        public Image img;
        public RectTransform lefttop;
        public RectTransform rightbot;
        IMiniDescriptable focus = null;
        IMiniDescriptable lastfocus = null;

        int cpt = 0;
        int showing = 0;



        // Update is called once per frame
        void Update()

        {
        }

        void FollowMouse()
        {
            // Corners are then measured in screen pixels, so each test compares against 0 or
            // Screen.width and Screen.height and adds a world point derived from the pixel
            // overflow.
            this.transform.position = refcam.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0, 3.5f, 1);

            float x, y1, x1, y2;
            x = refcam.WorldToScreenPoint(lefttop.position).x;
            y1 = refcam.WorldToScreenPoint(lefttop.position).y;
            x1 = refcam.WorldToScreenPoint(rightbot.position).x;
            y2 = refcam.WorldToScreenPoint(rightbot.position).y;





            if (x < 0)
            {
                this.transform.position += refcam.ScreenToWorldPoint(new Vector3(-x, 0)) + new Vector3(0.5f, 3.6f, 0 + 9.8f);
            }

            if (x1 > Screen.width)
            {
                this.transform.position += refcam.ScreenToWorldPoint(new Vector3(Screen.width - x1, 0)) + new Vector3(0.5f, 3.6f, 0 + 9.8f);
            }

            if (y2 < 0)
            {

                this.transform.position += refcam.ScreenToWorldPoint(new Vector3(0, -y2)) + new Vector3(0.5f, 3.6f, 0 + 9.8f);
            }

            if (y1 > Screen.height)
            {
                this.transform.position += refcam.ScreenToWorldPoint(new Vector3(0, Screen.height - y1)) + new Vector3(0.5f, 3.6f, 0 + 9.8f);
            }
        }

        public void Show(IMiniDescriptable target)
        {
            focus = target;
            cardname.text = focus.Name_Depend_On_Language;
            description.text = TutorialHolder.AddLink(focus.GetNaiveDescription, string.Empty);//show simple description
            focus.Full_Img(spr =>
            {
                img.sprite = spr;
                Infoboard.ScalTo(img, 200, true);
            });//show full img - and set proper size



            this.transform.position = target.gameObject.transform.position + new Vector3(0, 3 + 0, 0f);


            // All four corner values are read once, before any shift, so the horizontal and
            // vertical corrections are computed independently. For example, a lefttop.x of -1.2
            // moves the panel right by 0.7, the amount that brings x back to -0.5, while a right
            // edge beyond 6.5 pulls it left by the excess.
            float x, y1, x1, y2;
            x = lefttop.position.x;
            y1 = lefttop.position.y;
            x1 = rightbot.position.x;
            y2 = rightbot.position.y;
            if (x < -0.5f)
            {
                this.transform.position += new Vector3(-x - 0.5f, 0);
            }

            if (x1 > 6.5f)
            {
                this.transform.position += new Vector3(6.5f - x1, 0);
            }

            if (y2 < -2.5f)
            {

                this.transform.position += new Vector3(0, -y2 - 2.5f);
            }

            if (y1 > 8.75f)
            {
                this.transform.position += new Vector3(0, 8.75f - y1);
            }


            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// The target argument is not used; the panel hides whatever it is showing.
        /// </summary>
        public void Hide(IMiniDescriptable target)
        {
            gameObject.SetActive(false);

        }

        IEnumerator FadeHide()
        {

            // Fades every child Graphic to zero alpha over 0.3 seconds ignoring time scale, waits
            // the same time, then decrements showing.
            foreach (var t in GetComponentsInChildren<Graphic>())
                t.CrossFadeAlpha(0, 0.3f, true);
            yield return new WaitForSeconds(0.3f);
            showing--;
        }












        void Start()
        {
         
        }



    }
}

/*
 * Runs a paged tutorial panel: Init collects the Holder's child pages, makes one dot per page,
 * shows page 0 and grows the background from zero scale. Next and Prev slide between neighbouring
 * pages, and Close shrinks the background and destroys the panel. The shared isMove flag makes
 * Next, Prev and Close ignore calls while a slide or close is running. Clicking a linked keyword
 * opens that keyword's tutorial through TutorialHolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Tutorial
{
    public class Tutorial : MonoBehaviour
    {

        public RectTransform background;
        public List<RectTransform> dots;
        public RectTransform dotExample;
        public RectTransform Holder;
        bool isMove;
        int index;
        public Transform next;
        public Transform prev;

        List<GameObject> details = new List<GameObject>();
        public float dotsDelta = 10f;
        public int scaleFrame = 20;
        public int moveFrame = 30;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Init()
        {
            next = background.Find("next");
            prev = background.Find("prev");
            foreach (Transform t in Holder)
            {
                details.Add(t.gameObject);
            }

            details.ForEach((d) =>
            {
                var child = d.GetComponent<RectTransform>();
                child.SetParent(Holder.transform);
                child.localScale = new Vector3(1f, 1f, 1f);
                child.localPosition = new Vector3(0, 50, 0);
                d.SetActive(details[0].Equals(d));
            });

            dots.Clear();
            for (int i = 0; i < details.Count; i++)
            {
                var dot = Instantiate(dotExample);
                dot.gameObject.SetActive(true);
                dot.SetParent(dotExample.parent);
                dot.localScale = new Vector3(1, 1, 1);
                dots.Add(dot);

                // Dots are centred on zero: with 4 pages c is 2, so i minus 1.5 gives -1.5, -0.5,
                // 0.5, 1.5, which becomes -15, -5, 5, 15 with dotsDelta 10; with 3 pages the
                // positions are -10, 0, 10.
                var c = details.Count / 2;
                if (details.Count % 2 == 0)//偶数s
                {
                    dot.localPosition = new Vector3((i - (c - 0.5f)) * dotsDelta, 0, 0);
                }
                else
                {
                    dot.localPosition = new Vector3((i - (c)) * dotsDelta, 0, 0);
                }

            }
            index = 0;
            // Needs at least one page, since dots[0] is read; here dotSelected only enlarges the
            // first dot.
            dotSelected(dots[index]);
            startEndCheck(index);
            var oldScale = background.localScale;
            background.localScale = new Vector3(0, 0, 1);
            StartCoroutine(OpenCoroutine(oldScale));
        }


        /// <summary>
        /// Shrinks dots[index] and enlarges the given dot, so it must run before index moves to the
        /// new page, as Move does.
        /// </summary>
        void dotSelected(RectTransform next)
        {
            dots[index].localScale = new Vector3(1, 1, 1);
            next.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }
        /// <summary>
        /// Hides next on the last page and prev on the first; with a single page both are hidden.
        /// </summary>
        void startEndCheck(int i)
        {
            if (i == dots.Count - 1)
            {
                next.gameObject.SetActive(false);
            }
            else
            {
                next.gameObject.SetActive(true);
            }
            if (i == 0)
            {
                prev.gameObject.SetActive(false);
            }
            else
            {
                prev.gameObject.SetActive(true);
            }
        }
        public void Close()
        {
            if (isMove) return;
            isMove = true;
            StartCoroutine(CloseCoroutine());
        }


        IEnumerator OpenCoroutine(Vector3 oldScale)
        {
            // Grows x and y linearly: a target of 1 with scaleFrame 20 adds 0.05 per frame.
            var openSpeed = oldScale / scaleFrame;
            for (int i = 0; i < scaleFrame; i++)
            {
                background.localScale += new Vector3(openSpeed.x, openSpeed.y, 1);
                yield return new WaitForEndOfFrame();
            }

        }
        IEnumerator CloseCoroutine()
        {
            // Removes one scaleFrame-th of the current x and y each frame, reaching zero after
            // scaleFrame frames before the panel is destroyed.
            var closeSpeed = background.localScale / scaleFrame;
            for (int i = 0; i < scaleFrame; i++)
            {
                background.localScale -= new Vector3(closeSpeed.x, closeSpeed.y, 1);
                yield return new WaitForEndOfFrame();
            }
            Destroy(gameObject);

        }

        public void Next()
        {
            if (isMove || details.Count <= 1) return;
            isMove = true;
            StartCoroutine(Move(1));
        }
        IEnumerator Move(int direction)
        {
            var rt = details[index].GetComponent<RectTransform>();
            // Wraps around: with 3 pages, +1 from index 2 gives 3 % 3 = 0, and -1 from index 0
            // gives 2.
            var i = index + direction;
            if (i < 0)
            {
                i = details.Count - 1;
            }
            else
            {
                i %= details.Count;
            }
            dotSelected(dots[i]);

            var other = details[i];
            other.SetActive(true);
            var otherRt = other.GetComponent<RectTransform>();
            // The incoming page starts one Holder width away on the side it enters from; both
            // pages then move width times Holder's x scale over moveFrame frames.
            otherRt.localPosition = rt.localPosition + new Vector3(direction * Holder.rect.width, 0, 0);
            for (int j = 0; j < moveFrame; j++)
            {

                rt.localPosition += new Vector3(-direction * Holder.rect.width * Holder.localScale.x / moveFrame, 0, 0);

                otherRt.localPosition += new Vector3(-direction * Holder.rect.width * Holder.localScale.x / moveFrame, 0, 0);
                yield return new WaitForEndOfFrame();
            }
            // Only after the slide does the old page hide, index advance, the buttons refresh and
            // isMove clear.
            rt.gameObject.SetActive(false);
            index = i;
            startEndCheck(index);
            isMove = false;
        }


        public void Prev()
        {
            if (isMove || details.Count <= 1) return;
            isMove = true;
            StartCoroutine(Move(-1));
        }

        /// <summary>
        /// Only text is used: it opens the tutorial keyed text plus _keyword and passes text as the
        /// word to leave unlinked there.
        /// </summary>
        public void Handle_Text_Click(string id, string text, int index)
        {
            TutorialHolder.Current.Show(text + "_keyword", text);
        }
    }
}

/*
 * Plays UI animation coroutines one at a time through a single scene component. Callers enqueue
 * coroutines, and Perform waits until the queue has one and nothing is playing, then sets the
 * performing flag and starts it. Each queued coroutine must clear the flag itself, directly or
 * through PerformanceEnd, or later items never start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Animation.UIAnimation
{
    public class Performance : MonoBehaviour
    {
        static Performance instance;

        public bool performing;

        private List<Queue<IEnumerator>> Anim = new List<Queue<IEnumerator>>();
        private Queue<IEnumerator> l = new Queue<IEnumerator>();

        public Performance() { }

        public void Add(IEnumerator e, int id = 0)
        {
        }

        private static Performance Instance
        {
            get
            {
                // The found component is cached; Adds is the only static member that checks for a
                // missing one.
                if (instance == null) instance = FindObjectOfType<Performance>();
                return instance;
            }
        }

        public static void PerformanceEnd(float time = 0f)
        {
            // Invoke calls the private method by name after the given number of seconds.
            if (time == 0f) Instance.PerformanceEnd();
            else Instance.Invoke("PerformanceEnd", time);
        }

        private void PerformanceEnd()
        {
            Performing = false;
        }

        public static bool AllowPlayerAction
        {
            get
            {
                return NothingIntheQueue && !Performing;
            }
        }
        public static bool Performing { get { return Instance.performing; } set { Instance.performing = value; } }
        public static bool NothingIntheQueue { get { return Instance.l.Count == 0; } }

        public IEnumerator Perform()
        {
            while (true)
            {
                yield return new WaitWhile(() => l.Count == 0 || performing);

                var e = l.Dequeue();

                // The flag is set before starting so the next pass cannot dequeue again until the
                // coroutine clears it.
                performing = true;
                StartCoroutine(e);
            }
        }

        public void Add(IEnumerator e)
        {
            l.Enqueue(e);
        }

        public static void Adds(IEnumerator e)
        {
            if (Instance != null) Instance.Add(e);
        }

        public void Wait(float f) { Add(Waitf(f)); }

        private IEnumerator Waitf(float f)
        {
            yield return new WaitForSeconds(f);
            performing = false;
        }

        public static void Interrupt()
        {
            // This drops only pending items; a running coroutine continues and keeps the flag set.
            Instance.l.Clear();
        }
    }
}

/*
 * Makes an image flicker by moving its alpha between min and max, reversing direction whenever a
 * bound is crossed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class Twinkling : MonoBehaviour
    {
        public float periode;
        public float min;
        public float max;

        bool increasing;
        float delta;

        public Image img;
        // Start is called before the first frame update
        void Start()
        {
            // Alpha step for each Update call; for example, min 0.2, max 1 and periode 40 give a
            // step of 0.02 per frame.
            delta = (max - min) / periode;
        }

        // Update is called once per frame
        void Update()
        {
            if (increasing)
                img.color += new Color(0, 0, 0, delta);
            else
                img.color -= new Color(0, 0, 0, delta);
            var col = img.color;
            if (col.a < min)
                increasing = true;
            if(img.color.a>=max)
                increasing = false;
        }
    }
}

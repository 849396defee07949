/*
 * Each frame, Update pulls a label and a 0–1 progress value from delegates and slides the bar
 * image horizontally to match. Create_Progress_Bar clones the Resources prefab and sets only the
 * progress delegate, so the label stays empty unless get_text is assigned.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class Progress_Bar : MonoBehaviour
    {
        public Text text;

        public Func<float> get_progress = () => 0f;
        public Func<string> get_text = () => string.Empty;

        [SerializeField] private Image bar;
        [SerializeField] private Mask mask;

        [SerializeField] private float BarMoveRate;

        public static Progress_Bar Create_Progress_Bar(Func<float> func)
        {
            var a = Instantiate(Resources.Load<Progress_Bar>("Progress_Bar"));
            a.get_progress = func;
            return a;
        }

        private void Update()
        {
            text.text = get_text();
            float f = get_progress();
            // x = f * BarMoveRate - 300, so f 0 gives -300, and with a rate of 300, f 1 gives 0.
            bar.rectTransform.localPosition = new Vector3(f * BarMoveRate - 300, 0, 0);
        }

    }
}

/*
 * Steps through a list of strings with Left and Right, wrapping at both ends, shows the current
 * entry in a TextMeshPro label and sends that string through OnValueChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
namespace Dordaria.Other
{
    [System.Serializable]
    public class CustomSliderEvent : UnityEvent<string> { }
    public class CustomSlider : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public List<string> availabletext;
        int idx;
        public int Idx { get => idx; set => idx = value; }
        [SerializeField]
        CustomSliderEvent OnValueChanged;
        /// <summary>
        /// Start only shows the entry at the initial idx; it does not invoke OnValueChanged.
        /// </summary>
        void Start()
        {
            ChangeText(idx);
        }

        /// <summary>
        /// With three entries, Left from index 0 wraps to 2, and Right from 2 wraps back to 0.
        /// </summary>
        public void Left()
        {
            idx--;
            if (idx < 0)
                idx = availabletext.Count - 1;
	        ChangeText(idx);
            OnValueChanged.Invoke(availabletext[idx]);
        }
        public void Right()
        {
            idx++;
            if (idx >= availabletext.Count)
                idx = 0;
            ChangeText(idx);
            OnValueChanged.Invoke(availabletext[idx]);
        }
        /// <summary>
        /// Updates only the label; it neither changes idx nor raises the event.
        /// </summary>
        public void ChangeText(int n)
        {
            text.text = availabletext[n];
        }
    }
}

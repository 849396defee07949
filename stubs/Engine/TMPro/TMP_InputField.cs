// Stand-in for TextMesh Pro's TMPro.TMP_InputField (the package is not on this machine): an input field holding the
// text typed into it.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }
}

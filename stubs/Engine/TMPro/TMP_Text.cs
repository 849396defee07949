// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI, TMP_TextInfo and TMP_LinkInfo (the package is not on
// this machine): a UI text that holds its string, measures its lines, and finds its <link="id">text</link> tags.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = "";

        // A line is as high as a line of the UI Text stand-in.
        const float LineHeight = 20f;

        static readonly Regex Link = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>", RegexOptions.Singleline);
        static readonly Regex Tag = new Regex("<[^>]*>");

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        // The height of the text's lines (one a line break; lines are not wrapped to the width).
        public float preferredHeight => m_text.Split('\n').Length * LineHeight;

        // The links of the text as it is now, in order.
        public TMP_TextInfo textInfo
        {
            get
            {
                var found = Link.Matches(m_text);
                var info = new TMP_TextInfo { linkInfo = new TMP_LinkInfo[found.Count] };
                for (int i = 0; i < found.Count; i++)
                    info.linkInfo[i] = new TMP_LinkInfo(found[i].Groups[1].Value, Tag.Replace(found[i].Groups[2].Value, ""));
                return info;
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        readonly string id, linkText;

        internal TMP_LinkInfo(string id, string linkText)
        {
            this.id = id;
            this.linkText = linkText;
        }

        public string GetLinkID() => id;

        // The words inside the tag, without their own rich text tags.
        public string GetLinkText() => linkText;
    }
}

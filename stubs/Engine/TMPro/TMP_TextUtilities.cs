// Stand-in for TextMesh Pro's TMPro.TMP_TextUtilities (the package is not on this machine). Glyphs are not laid out
// here, so a point hits a link when it lies in the text's rectangle (its RectTransform's size around its position,
// scaled as the object is), and the link hit is the text's first one. The console's click puts the pointer at the
// object's position, which is inside.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        // The index of the link under position (a screen point; the camera maps it to the world), or -1.
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (text.textInfo.linkInfo.Length == 0) return -1;
            Vector3 p = camera != null ? camera.ScreenToWorldPoint(position) : position;
            Transform t = text.transform;
            Vector2 size = t is RectTransform rt ? rt.sizeDelta : Vector2.zero;
            Vector3 centre = t.position, scale = t.lossyScale;
            float halfW = Mathf.Abs(size.x * scale.x) / 2 + 1e-4f, halfH = Mathf.Abs(size.y * scale.y) / 2 + 1e-4f;
            return Mathf.Abs(p.x - centre.x) <= halfW && Mathf.Abs(p.y - centre.y) <= halfH ? 0 : -1;
        }
    }
}

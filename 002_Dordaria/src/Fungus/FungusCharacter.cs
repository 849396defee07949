/*
 * Drives a character portrait made of face, body and hand sprite renderers, always changed
 * together. Durations are given in frames and divided by 30 to get seconds. Position hides a fixed
 * offset. SetExpression swaps sprites by index: -2 clears a part and other negatives leave it,
 * while an index past the end of a list is swallowed silently.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine;

namespace Dordaria.Fungus {
    public class FungusCharacter : MonoBehaviour {

        /// <summary>
        /// The offset is applied both ways: with ajust (0,1,0), setting (2,0,0) moves the transform
        /// to (2,1,0), and reading gives back (2,0,0).
        /// </summary>
        public Vector3 Position {
            get { return transform.position - ajust; }
            set { transform.position = value + ajust; }
        }

        public Vector3 ajust;

        public void Show (float fade_frame) {
            SetExpression(0, 0, 0);
            // 30 frames become 1 second.
            fade_frame /= 30;
            // Starting from white with zero alpha also clears any darkening left by Draken.
            face.color = new Color(1, 1, 1, 0);
            body.color = new Color(1, 1, 1, 0);
            hand.color = new Color(1, 1, 1, 0);
            face.DOFade(1, fade_frame);
            body.DOFade(1, fade_frame);
            hand.DOFade(1, fade_frame);
        }

        public void Hide (float fade_frame) {
            fade_frame /= 30;
            face.DOFade(0, fade_frame);
            body.DOFade(0, fade_frame);
            hand.DOFade(0, fade_frame);
        }

        public void Setlayer (int layerordre) {
            // Body sits at the base order, with the face one above it and the hand two above, so
            // the hand is drawn on top.
            face.sortingOrder = layerordre + 1;
            body.sortingOrder = layerordre;
            hand.sortingOrder = layerordre + 2;
        }

        public void Draken (float fade, float level) {
            fade /= 30;
            // The level is how much to darken: 0.3 tints every part to grey 0.7.
            level = 1 - level;
            face.DOColor(new Color(level, level, level), fade).Play();
            body.DOColor(new Color(level, level, level), fade).Play();
            hand.DOColor(new Color(level, level, level), fade).Play();
        }

        public void Lighten (float fade) {
            fade /= 30;
            face.DOColor(new Color(1, 1, 1), fade).Play();
            body.DOColor(new Color(1, 1, 1), fade).Play();
            hand.DOColor(new Color(1, 1, 1), fade).Play();
        }

        public void SetExpression (int f, int b, int h) {
            if (f >= 0)
                try {
                    // The empty catch ignores an index past the end of the list, leaving the
                    // sprite unchanged.
                    face.sprite = faces[f];
                } catch { }
            if (f == -2) face.sprite = null;
            if (b >= 0) {
                try {
                    body.sprite = bodys[b];
                } catch { }
            } if (b == -2) body.sprite = null;
            if (h >= 0) {
                try {
                    hand.sprite = hands[h];
                } catch { }
            } if (h == -2) hand.sprite = null;
        }

        public void SetDecoActive (int o, bool active) {
            try {
                // An out-of-range deco index is ignored by the empty catch.
                decos[o].gameObject.SetActive(active);
            } catch { }
        }

        public List<Sprite> faces;
        public List<Sprite> bodys;
        public List<Sprite> hands;
        public List<SpriteRenderer> decos;

        [SerializeField]
        SpriteRenderer face;
        [SerializeField]
        SpriteRenderer body;
        [SerializeField]
        SpriteRenderer hand;
    }


}

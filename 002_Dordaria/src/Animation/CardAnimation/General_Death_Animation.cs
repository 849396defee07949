/*
 * Plays a piece's death by dissolving it. Every UI graphic under the piece gets one shared copy of
 * a dissolve material, whose _XiaoRong float is tweened to 0 while the four stat texts fade out.
 * Performance.Performing clears at 0.8 s. After a further 0.8 s the piece is hidden and its text
 * colours and material value are restored. DeathPart lazily loads and caches a particle asset in a
 * static field shared by all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dordaria.Core;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class General_Death_Animation : Card_Animation
    {
        [SerializeField]
        private Material dissolve;
        static ParticleSystem deathPart;

        public static ParticleSystem DeathPart {
            get {
                // Loads on the first get and whenever the cached value is null, including after
                // being set to null.
                if (deathPart == null) {
                    deathPart = AssetBundleLoader.Current.LoadAsset<ParticleSystem>("particle/standard", "deathexplot");

                }
                return deathPart;
            }
            set {
                deathPart = value;
            }
        }

        public IEnumerator Play(Piece target)
        {
            // Each call clones the serialized material, so pieces dying together dissolve
            // independently and the shared asset is never altered.
            Material mat = Instantiate(this.dissolve);
            Graphic[] target2 = target.GetComponentsInChildren<Graphic>();
            foreach (Graphic mk in target2)
            {
                mk.material = mat;
            }

            target.Tattack.DOColor(Color.clear, 0.4f);
            target.Thp.DOColor(Color.clear, 0.4f);
            target.Tordre.DOColor(Color.clear, 0.4f);
            target.Tcost.DOColor(Color.clear, 0.4f);

            // Tweens the float from its current value down to 0 over 0.8 s.
            DOTween.Sequence().Append(
                DOTween.To(
                    () => mat.GetFloat("_XiaoRong"),
                    delegate (float t) {
                        mat.SetFloat("_XiaoRong", t);
                    },
                    0,
                    0.8f))
                .AppendCallback(delegate 
                {
                    Performance.Performing = false;
                })
                .AppendInterval(0.8f)
                .AppendCallback(delegate
                {
                    // Runs at 1.6 s. The piece is invisible by now, so the texts can go back to
                    // white, and the material value can be reset to 0.5, without anything showing.
                    target.Visible = false;

                    target.Tattack.color = Color.white;
                    target.Thp.color = Color.white;
                    target.Tordre.color = Color.white;
                    target.Tcost.color = Color.white;
                    mat.SetFloat("_XiaoRong", 0.5f);
                })
                .Play();
            yield return null;
        }
    }
}

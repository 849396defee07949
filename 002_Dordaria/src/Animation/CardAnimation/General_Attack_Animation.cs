/*
 * Plays a card attack as one DOTween sequence: the attacker grows, lunges one unit toward the
 * first defender, spawns a shared hit particle at the defender, then returns and shrinks back. The
 * coroutine resumes after 0.9 seconds, while the sequence steps add up to 1.25 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dordaria.Animation.CardAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using DG.Tweening;
using UnityEngine;

namespace Dordaria.Animation.CardAnimation {
    public class General_Attack_Animation : Card_Animation {
        /// <summary>
        /// Static, so every attack animation shares one cached particle prefab.
        /// </summary>
        static ParticleSystem beHitParticle;

        public static ParticleSystem BeHitParticle {
            get {
                if (beHitParticle == null) {
                    // Loaded only while the cache is null, so the first access triggers the asset
                    // bundle load.
                    beHitParticle = AssetBundleLoader.Current.LoadAsset<ParticleSystem>("particle/standard", "Hit", true);
                }
                return General_Attack_Animation.beHitParticle;
            }
            set {
                General_Attack_Animation.beHitParticle = value;
            }
        }

        public virtual IEnumerator Play (Piece attacker, List<Piece> defender) {
            Vector2 vs = attacker.transform.position;
            // Only the first defender is targeted, and an empty list throws here.
            Vector2 ve = defender[0].transform.position;
            Transform target = attacker.transform;
            DOTween.Sequence().AppendCallback(() => {
                // Moves the attacker's tile to the end of its parent's children so it is drawn
                // over the neighbouring tiles.
                target.GetComponent<Piece>().Tile.transform.SetAsLastSibling();
            }).Append(target.DOScale(1.2f, 0.4f).SetEase(Ease.OutQuad)).AppendInterval(0.1f).Append(target.transform.DOMove((ve - vs).normalized + vs, 0.15f).SetEase(Ease.InQuint)).AppendCallback(() => {
                Performance.PerformanceEnd(0.1f);
                var p = Instantiate(BeHitParticle);
                p.transform.position = ve;
                p.Play();
                // Each spawned particle copy is destroyed after 10 seconds by a coroutine on this
                // component.
                StartCoroutine(GlobalConstants.DelayDestroy(p.gameObject, 10f));
            }).Append(target.transform.DOMove(vs, 0.2f).SetEase(Ease.OutCubic)).Append(target.DOScale(1f, 0.4f).SetEase(Ease.OutQuad)).AppendCallback(() => {
                // Snaps the attacker back to its parent's origin after the tweens.
                target.transform.localPosition = Vector3.zero;
            }).Play();
            yield return new WaitForSeconds(0.9f);
        }
    }
}

/*
 * Plays a spell attack. A projectile is created at the attacker and a hit effect at the first
 * defender, and both exist before the sequence starts. The windup and thrust match the other
 * ranged attacks. When the projectile reaches the defender, emission stops, the hit effect plays
 * and Performance.Performing is cleared; then the piece returns and shrinks.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class Attack_Magic_Attack : General_Attack_Animation
    {
        public ParticleSystem AttackEffect,
                                HitEffect;
        

        void Start()
        {
            
        }

        public override IEnumerator Play(Piece attacker, List<Dordaria.Core.Piece> defender)
        {
            Vector2 vs = attacker.transform.position, ve = defender[0].transform.position;

            var target = attacker.transform;

            var bullet = GameObject.Instantiate<ParticleSystem>(AttackEffect);
            bullet.transform.position = vs;
            bullet.transform.right = ve-vs;

            var hit = GameObject.Instantiate<ParticleSystem>(HitEffect);
            // The hit effect is only positioned here and stays idle until the projectile arrives.
            hit.transform.position = ve;

            DOTween.Sequence()
                .AppendCallback(delegate
                {
                    target.GetComponent<Piece>().Tile.transform.SetAsLastSibling();
                })
                .Append(target.DOScale(1.2f, 0.4f).SetEase(Ease.OutQuad))
                .Join(target.DOMove((ve - vs).normalized * -0.1f + vs, 0.4f).SetEase(Ease.OutQuad))
                .Append(target.DOMove((ve - vs).normalized * 0.3f + vs, 0.1f).SetEase(Ease.InQuad))
                .AppendCallback(delegate
                {                            
                    bullet.Play();
                    // Fires at 0.5 s; the projectile then flies for 0.1 s.
                    StartCoroutine(GlobalConstants.DelayDestroy(bullet.gameObject, 10));
                })
                .Append(bullet.transform.DOMove(ve, 0.1f))
                .AppendCallback(delegate
                {
                    // Clears the flag directly when the projectile arrives at 0.6 s, where the
                    // other attack animations call PerformanceEnd instead.
                    Performance.Performing = false;         
                    bullet.Stop();
                    hit.Play();
                })
                .Append(target.DOMove(vs, 0.1f).SetEase(Ease.OutQuad))
                .Append(target.DOScale(1,0.4f).SetEase(Ease.OutQuad))
                .AppendCallback(delegate 
            {
                    target.transform.localPosition = Vector3.zero;
            })
                .Play();
            yield return new WaitForSeconds(0.9f);
        }       
    }
}

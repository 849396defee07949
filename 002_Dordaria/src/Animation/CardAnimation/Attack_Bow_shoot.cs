/*
 * Plays a ranged attack. A particle projectile is created at the attacker and aimed at the first
 * defender. The piece pulls back while growing, then thrusts forward, and the projectile is fired
 * and flies to the defender. Finally the piece returns and shrinks. The coroutine returns after
 * 0.9 s, while the sequence runs 1.1 s in all.
 */
using System.Collections;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using System.Collections.Generic;

namespace Dordaria.Animation.CardAnimation
{
    public class Attack_Bow_shoot : General_Attack_Animation
    {
        public ParticleSystem AttackEffect;

        void Start()
        {

        }

        public override IEnumerator Play(Piece attacker, List<Dordaria.Core.Piece> defender)
        {
            // Only the first defender is used, so the list needs at least one entry.
            Vector2 vs = attacker.transform.position, ve = defender[0].transform.position;

            var target = attacker.transform;

            var bullet = GameObject.Instantiate<ParticleSystem>(AttackEffect);
            bullet.transform.position = vs;
            // Setting transform.right points the effect's local x axis from attacker to defender.
            bullet.transform.right = ve - vs;

            // The windup moves 0.1 unit away from the defender over 0.4 s while scaling, then
            // thrusts 0.3 unit toward it in 0.1 s. The shot fires at 0.5 s and lands at 0.6 s.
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
                    Performance.PerformanceEnd(0.1f);
                    bullet.Play();
                    StartCoroutine(GlobalConstants.DelayDestroy(bullet.gameObject, 10));
                })
                .Append(bullet.transform.DOMove(ve, 0.1f))
                .Append(target.DOMove(vs, 0.1f).SetEase(Ease.OutQuad))
                .Append(target.DOScale(1, 0.4f).SetEase(Ease.OutQuad))
                .AppendCallback(delegate
                {
                    // Resets the piece to its parent's origin, undoing any drift left by the
                    // world-space moves.
                    target.transform.localPosition = Vector3.zero;
                })
                .Play();
            yield return new WaitForSeconds(0.9f);
        }
    }
}

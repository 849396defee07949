/*
 * Plays a melee attack. The attacking piece grows, lunges toward the first defender, spawns a
 * randomly rotated hit effect at the defender at impact, then returns and shrinks back. One
 * DOTween sequence carries all the motion; the coroutine only waits a fixed 0.9 s.
 */
using System.Collections;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using System.Collections.Generic;

namespace Dordaria.Animation.CardAnimation
{
    public class Attack_BladeSlash : General_Attack_Animation
    {
        public ParticleSystem AttackEffect;

        public override IEnumerator Play(Piece attacker, List<Dordaria.Core.Piece> defender)
        {
            Vector2 vs = attacker.transform.position, ve = defender[0].transform.position;

            var target = attacker.transform;
            // Step times are grow 0.4 s, pause 0.1 s and lunge 0.15 s, so impact comes at 0.65 s,
            // and the sequence ends at 1.25 s. The lunge goes one unit toward the defender: with
            // vs (0,0) and ve (3,4) the target is (0.6,0.8).
            DOTween.Sequence()
                .AppendCallback(delegate
                {
                    // Moves the attacker's tile to the end of its parent's children, so it draws
                    // over its siblings during the lunge.
                    target.GetComponent<Piece>().Tile.transform.SetAsLastSibling();
                })
                .Append(target.DOScale(1.2f, 0.4f).SetEase(Ease.OutQuad))
                .AppendInterval(0.1f)
                .Append(target.DOMove((ve - vs).normalized + vs, 0.15f).SetEase(Ease.OutQuint))
                .AppendCallback(delegate
                {
                    Performance.PerformanceEnd(0.1f);
                    var part = Instantiate<ParticleSystem>(AttackEffect);
                    part.transform.position = ve;
                    
                    // Integer Random.Range excludes its upper bound, so the angle is a whole
                    // number from -180 to 179.
                    part.transform.eulerAngles = new Vector3(0, 0, (float)Random.Range(-180, 180));
                    part.Play();

                    StartCoroutine(GlobalConstants.DelayDestroy(part.gameObject, 10));
                })
                .Append(target.DOMove(vs, 0.2f).SetEase(Ease.OutCubic))
                .Append(target.DOScale(1, 0.4f).SetEase(Ease.OutQuad))
                .AppendCallback(delegate
                {
                    // Snaps the piece back to its parent's origin once all tweens finish.
                    target.localPosition = Vector3.zero;
                })
                .Play();
            yield return new WaitForSeconds(0.9f);
        }
    }
}

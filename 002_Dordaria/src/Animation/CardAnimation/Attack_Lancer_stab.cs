/*
 * Plays a piercing attack that can hit a line of defenders. One attack effect sweeps from behind
 * the attacker to past the last defender. Each defender gets its own defend effect, which fires
 * after the attacker has returned. The piece's own windup and thrust match the ranged attack. The
 * effects are placed with the unnormalized attacker-to-target vector, so their offsets scale with
 * distance.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class Attack_Lancer_stab : General_Attack_Animation
    {
        public ParticleSystem AttackEffect,
                                DefendEffect;

        public override IEnumerator Play(Piece attacker, List<Piece> defender)
        {
            // Aims at the last defender. An empty list gives index -1, so at least one defender is
            // required.
            Vector2 vs = attacker.transform.position, ve = defender[defender.Count-1].transform.position;

            var target = attacker.transform;

            var att = GameObject.Instantiate<ParticleSystem>(AttackEffect);
            var def = new List<ParticleSystem>();
            for (int k = 0; k < defender.Count; k++) {
                def.Add(GameObject.Instantiate<ParticleSystem>(DefendEffect));
                // Places each defend effect 40% further out along the line from the attacker. With
                // the attacker at (0,0) and a defender at (2,0), the effect sits at (2.8,0).
                def[k].transform.position = defender[k].transform.position +  (defender[k].transform.position - (Vector3)vs)*0.4f;
                // Every defend effect faces the attacker-to-last-defender direction, not its own
                // defender's direction.
                def[k].transform.right = ve - vs;
            }

            // The sweep starts 0.8 of the full vector behind the attacker and ends 0.8 of it past
            // the target. For vs (0,0) and ve (2,0), it runs from (-1.6,0) to (3.6,0).
            att.transform.position = vs - (ve - vs) * 0.8f;
            att.transform.right = ve - vs;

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
                    att.Play();
                    StartCoroutine(GlobalConstants.DelayDestroy(att.gameObject, 10));
                })
                .Append(att.transform.DOMove(ve + (ve - vs) * 0.8f, 0.1f))
                .Append(target.DOMove(vs, 0.1f).SetEase(Ease.OutQuad))
                .AppendCallback(delegate
                {
                    // Runs at 0.7 s, after the sweep and the return, so the hits show once the
                    // piece is back in place.
                    foreach (ParticleSystem i in def) {
                        i.Play();
                        StartCoroutine(GlobalConstants.DelayDestroy(i.gameObject, 10));
                    }
                })
                .Append(target.DOScale(1, 0.4f).SetEase(Ease.OutQuad))
                .AppendCallback(delegate
                {
                    target.transform.localPosition = Vector3.zero;
                })
                .Play();
            yield return new WaitForSeconds(0.9f);
        }
    }
}

/*
 * Deals 1 damage to every enemy piece without the Flying ability and plays a quake performance.
 * Excute queries the targets once and hands the same list to Performe through Performance.Adds,
 * then queues one damage event per piece. Performe builds one DOTween sequence: darken the screen,
 * then shake and punch the grid camera. Each piece's scale-up, tilt, settle and dust particle are
 * joined into that sequence, and at the end the screen is relit and Performance.Performing
 * cleared.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using CustomPrint;
using DG.Tweening;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Skill
{
    public class Earth_Quake : Skill
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Q.print("玩家" + E.Side + "施放<" + Skill_Name_Depend_On_Language + ">");
                    // Enemy means any side other than Me.Side; pieces with Flying are skipped for
                    // both the damage and the animation.
                    var ps = Grid.Current[p => !p.Abilitylist.Exist<_Ability.Flying>() && p.Side != Me.Side];
                    Performance.Adds(Performe(ps));
                    foreach (var item in ps)
                    {
                        GridEventManager manager = GridEventManager.instance;
                        var a = new GridEvent_Damage();
                        a.Victim = item;
                        a.source = this;
                        a.Damage = 1;

                        manager.EnQueueEvent(a);

                    }
                }
            }
        }

        IEnumerator Performe(List<Piece> ps)
        {
            var seq = DG.Tweening.DOTween.Sequence()
                .AppendCallback(() =>
                {
                    Darkenscreen.Instance.Darken(0.1f);
                })
                .Append(Grid.Current.Gn.cams.DOShakePosition(1.2f, new Vector3(0.05f, 0.05f, 0), 40, 90, false, true))
                .Append(Grid.Current.Gn.cams.DOPunchPosition(new Vector3(0.8f, 0.8f, 0), 0.8f,30, 1));

            
            foreach (var item in ps)
            {
                var land = GameObject.Instantiate(particle);
                land.transform.position = item.transform.position;

                // Join starts each piece's sub-sequence together with the last appended tween, so
                // every piece animates at once alongside the camera punch. Each piece scales to a
                // random 1.6–2.4 over 0.8 s while tilting randomly over 1.5 s. From 0.8 s it
                // scales back to 1, then plays its particle and resets rotation over 0.1 s.
                seq.Join(DG.Tweening.DOTween.Sequence()
                    .Append(item.transform.DOScale(new Vector3(UnityEngine.Random.Range(1.6f, 2.4f), UnityEngine.Random.Range(1.6f, 2.4f)), 0.8f).SetEase(DG.Tweening.Ease.OutCirc))
                    .Join(item.transform.DORotate(new Vector3(UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-30, 30), UnityEngine.Random.Range(-30, 30)), 1.5f, DG.Tweening.RotateMode.Fast).SetEase(DG.Tweening.Ease.OutCirc))
                    .Join(item.transform.DOScale(new Vector3(1, 1), 0.8f).SetEase(DG.Tweening.Ease.InCirc).SetDelay(0.8f))
                    .AppendCallback(() => 
                    {
                        land.Play();
                    })
                    .Append(item.transform.DORotate(new Vector3(0, 0, 0), 0.1f))
                    .OnComplete(() =>
                    {
                        Destroy(land);
                    }));
            }
            // The 0.8 s interval is appended after the joined piece tweens, so the screen stays
            // dark a little after the last piece settles.
            seq.AppendInterval(0.8f)
                .AppendCallback(() =>
                {
                    Darkenscreen.Instance.Lighted();
                })
                .OnComplete(() =>
                {
                    Performance.Performing = false;
                });
           
            // Returns right after building the sequence; the end of the performance is signalled
            // only by the sequence's OnComplete.
            yield return null;
        }
    }
}

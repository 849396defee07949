/*
 * A charge-based fire skill. count holds the charges: each cast spends one to deal 1 fire damage
 * to a Piece on the grid, and Me gains one after each of its own battle phases ends. Register and
 * Disregister hook AfterEvent to the after-battle-phase event. GetAvailableTarget offers nothing
 * while count is zero or less, and Excute repeats that check. Performe flies a particle from Me to
 * the target and then sparks at the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomPrint;
using DG.Tweening;
using Dordaria.Core;

using Dordaria._Selector;
using Dordaria._GridEvent;
using Dordaria.Core.ShortCut;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Skill
{
    public class Magichemical : Skill
    {
        public int count;
        public ParticleSystem spark;

        public override string Description 
        { 
            get 
            {
                // Appends the current charge count to the description text, so 3 charges show the
                // text followed by 3.
                return Skill_Description.Description + count;
            } 
        }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                // Requires a positive count and a Piece target before anything happens, so no
                // charge is spent on a rejected cast.
                if (E.TheSkill == this && count > 0 && E.target is Piece)
                {
                    Piece target = E.target as Piece;
                    if (target == null || target.Current_Postion != CardState.Grid)
                        return;
                    Q.print("玩家" + E.Side + " 对 (" + target.X + "," + target.Y + ")施放<" + Skill_Name_Depend_On_Language + ">");
                    Performance.Adds(Performe(this.Me.transform.position, target.transform.position));
                    // The charge is spent here, when the damage event is queued, not when the
                    // damage resolves.
                    count--;
                    var a = new GridEvent_Damage();
                    a.Victim = target;
                    a.source = this;
                    a.Damage = 1;
                    a.Damage_Types = new List<DamageType>()
                    {
                        DamageType.fire
                    };
                    GridEventManager manager = GridEventManager.instance;
                    manager.EnQueueEvent(a);

                }
            }
        }
        IEnumerator Performe(Vector3 vs, Vector3 ve)
        {
            var obj1 = Instantiate(particle);
            var spk = Instantiate(spark);

            var s = vs;
            obj1.transform.position = s;
            obj1.Play();

            spk.transform.position = ve;

            // The particle flies for 1 s with InQuint easing, then the spark plays. After a
            // further 0.1 s Performance.Performing is cleared, about 1.1 s in.
            DG.Tweening.DOTween.Sequence()
                .Append(obj1.transform.DOMove(ve, 1).SetEase(DG.Tweening.Ease.InQuint))
                .AppendCallback(() => 
                {
                    spk.Play();
                })
                .AppendInterval(0.1f)
                .OnComplete(()=>
                {
                    Performance.Performing = false;
                })
                .Play();

            // At 2 s the flying particle stops emitting. One frame later, both objects are handed
            // to DelayDestroy with 10.
            yield return new WaitForSeconds(2);
            obj1.Stop();

            yield return null;

            StartCoroutine(Core.GlobalConstants.DelayDestroy(obj1.gameObject, 10));
            StartCoroutine(Core.GlobalConstants.DelayDestroy(spk.gameObject, 10));

            yield return null;
        }
        public override List<ISelectableGridObject> GetAvailableTarget()
        {
            if (count <= 0)
                return new List<ISelectableGridObject>();
            return base.GetAvailableTarget();
        }

        public override void AfterEvent(GridEvent e)
        {
            if(e is GridEvent_After_Battle_Phase_End)
            {
                var E = e as GridEvent_After_Battle_Phase_End;
                // Only the end of Me's own battle phase adds a charge; the opponent's does not.
                if(E.Side == Me.Side)
                {
                    Q.print("玩家" + E.Side +"得到一个烧瓶");
                    this.count += 1;
                }
            }
        }

        public override void Register()
        {
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }
        public override void Disregister()
        {
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }
    }
}

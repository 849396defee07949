/*
 * Stuns whatever its owner damages. Register hooks the after phase of damage events. AfterEvent
 * queues an apply event when the damage came from the owner, left the victim above 0 HP and had a
 * nonzero Damage or AddDamage. Excute checks the same things again before queuing a Stunned
 * ability on the victim.
 */
using System;

using UnityEngine;

using DG.Tweening;

using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;


namespace Dordaria.Core._Ability
{
    public class Stun : Ability
    {
        public Stun()
        {

        }

        //用此触发
        public override void Excute(GridEvent e)
        {
            GridEvent_Damage ges = e as GridEvent_Damage;
            // A victim at 0 HP or below gets nothing, and so does a hit with both Damage and
            // AddDamage at 0. Damage 0 with AddDamage 2 still stuns.
            if (!ges.source.Equals(Me) || ges.Victim.Current_HP <= 0)
            {
                return;
            }
            if (ges.Damage == 0 && ges.AddDamage == 0)
            {
                return;
            }
            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + "> ", CustomPrint.Q.PrintType.BL);
            GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Stunned>()
            {
                ThePiece = ges.Victim,
                source = this
            });
        }

        //后置
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage ges = e as GridEvent_Damage;
                if (ges.source.Equals(Me))
                {
                    if (ges.Victim.Current_HP <= 0)
                    {
                        return;
                    }
                    if (ges.Damage == 0 && ges.AddDamage == 0)
                    {
                        return;
                    }
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")发动<" + AbilityName + ">",
CustomPrint.Q.PrintType.BL);
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                    {
                        TheAbility = this,
                        Parameter_event = e
                    });
                }
            }
        }

        public override void Register()
        {
            // Only the after phase is used, so the stun comes after the damage event itself.
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Cancels the first positive damage dealt to its owner while the owner is on the grid, then stays
 * spent until a GridEvent_Recover. BeforeEvent, registered on GridEvent_Damage, sets isAction and
 * runs a GridEvent_Apply_Ability at once with the damage event. Excute zeroes that damage when Me
 * is the victim, and on a recover event it clears isAction again.
 */
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Infighting : Ability
    {
        /// <summary>
        /// Set once the block fires. While it is true, BeforeEvent lets later damage pass.
        /// </summary>
        bool isAction = false;

        public override void Excute(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
                return;

            if (e is GridEvent_Damage)
            {
                GridEvent_Damage ev = e as GridEvent_Damage;
                if (ev.Victim == Me && ev.Damage>0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害变为0");
                    // Modifies the pending damage event in place rather than queuing a new one.
                    ev.Damage = 0;
                }
            }
            else if (e is GridEvent_Recover)
            {
                if (isAction)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")可以再次发动<" + AbilityName + ">");
                    isAction = false;
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
                return;

            if (e is GridEvent_Damage)
            {
                GridEvent_Damage ev = e as GridEvent_Damage;
                if (ev.Victim == Me && !isAction && ev.Damage>0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                    isAction = true;
                    // Executed inline rather than enqueued, during the before-phase of the same
                    // damage event.
                    new GridEvent_Apply_Ability()
                    {
                        TheAbility = this,
                        Parameter_event = ev
                    }.Excute();
                }
            }
        }

        /// <summary>
        /// Only the before-hook of GridEvent_Damage is registered here.
        /// </summary>
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }

    }
}

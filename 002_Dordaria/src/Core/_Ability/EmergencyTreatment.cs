/*
 * Heals this piece by parameterX at a GridEvent_Recover if it took damage since the previous one.
 * AfterEvent sets beattacked on any damage to this piece, whatever the source, and Excute consumes
 * the flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class EmergencyTreatment : Ability
    {
        /// <summary>
        /// Set to true once damage hits this piece; cleared by every GridEvent_Recover passed to
        /// Excute.
        /// </summary>
        private bool beattacked;

        public EmergencyTreatment() { }

        public override void Excute(GridEvent e)
        {

            if (e is GridEvent_Recover)
            {
                // The heal also requires the piece to be on the grid at recover time; the damage
                // itself is recorded wherever the piece is.
                if (Me.Current_Postion == CardState.Grid && beattacked)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 发动了<" + AbilityName + ">");
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Heal { Target = Me, source = this, Value = parameterX });
                }
                // Cleared even when the piece is off the grid, so damage never carries past one
                // recover.
                beattacked = false;
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = (GridEvent_Damage)e;
                if (g.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")受到了伤害，<" + AbilityName + ">将在本回合结束时被发动");
                    beattacked = true;
                }
            }
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }
    }
}

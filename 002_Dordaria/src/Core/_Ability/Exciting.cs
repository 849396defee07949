/*
 * Gives this piece another battle action each time a death event names it as the source.
 * AfterEvent queues an apply event for such deaths. When the apply runs, Excute queues a
 * GridEvent_Piece_Battle_Action for this piece.
 */
using System;
using UnityEngine;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Exciting : Ability
    {
        public Exciting () { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death g = e as GridEvent_Death;
                if (g.source.Equals(Me))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName +">");
                    // No grid-position check is made, so the extra action is queued wherever the
                    // piece is when the apply runs.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Battle_Action { ThePiece = Me });
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death g = e as GridEvent_Death;
                if (g.source.Equals(Me))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e });
                }
            }
        }

        public override void Register()
        {
            // Hooked only in the after stage of the death event, so the extra action is queued
            // after the death has been processed.
            GridEvent_Death.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Death.instance.DisregisterAfter(this);
        }
    }
}

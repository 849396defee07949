/*
 * After its own piece takes a battle action, AfterEvent enqueues a GridEvent_Apply_Ability. Excute
 * then resets the acted flag on up to parameterY acted allies in the square around the piece.
 * Register and Disregister attach it to the battle-action event's after-listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Re_Act : Ability
    {
        public override void Excute(GridEvent e)
        {
            GridEvent_Piece_Battle_Action gpba = e as GridEvent_Piece_Battle_Action;
            if (gpba != null && gpba.ThePiece==Me)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，仍然视为未行动");
                List<Piece> tank = Me.SelectAllys(Attacktypes.square,false);
                // With no allies in range nothing is reset, although the log line has already been
                // written.
                if (tank.Count == 0)
                    return;
                List<Piece> liv = new List<Piece>();
                foreach (Piece p in tank)
                    if (p.Acted)
                        liv.Add(p);
                // Random removal trims the acted allies to at most parameterY. For example, 5
                // acted allies with parameterY 2 lose three at random.
                while (liv.Count > parameterY)
                    liv.RemoveAt(Rand.Current.Next() % liv.Count);
                foreach (Piece p in liv)
                {
                    p.Acted = false;
                }
            }
                
            
        }

        public override void AfterEvent(GridEvent e)
        {
            GridEvent_Piece_Battle_Action gpba = e as GridEvent_Piece_Battle_Action;
            if (gpba != null && gpba.ThePiece == Me)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = e,
                });
            }
        }

        public override void Register()
        {
            GridEvent_Piece_Battle_Action.instance.RegisterAfter(this);
        }
        public override void Disregister()
        {
            GridEvent_Piece_Battle_Action.instance.DisregisterAfter(this);
        }

    }

}

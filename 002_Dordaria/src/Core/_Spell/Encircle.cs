/*
 * Spell whose effect on a grid piece depends on how many enemies surround it: it counts what
 * SelectEnemys returns for the square pattern and queues either a death or damage equal to that
 * count.
 */
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent; 

namespace  Dordaria.Core._Spell
{
    public class Encircle:Spell
    {
        public Encircle():base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;

            int enes = p.SelectEnemys(Attacktypes.square, true, false).Count;

            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<围剿>");

            // For example, 3 or more enemies kill the piece, 2 enemies queue 2 damage, and 0
            // enemies still queue a damage event with Damage 0.
            if (enes >= 3)
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Death() { Victim = p, source = this, LastWord = 1 });
            else
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Damage() { Victim = p, source = this, Damage = (int)enes, Damage_Types = parameterD });
        }
    }
}

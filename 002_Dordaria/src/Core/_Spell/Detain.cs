/*
 * Spell that sends a piece on the grid back to a hand by queuing a return-to-storage event; the
 * hand is looked up by the spell's own Side, not by the cast event's e.Side.
 */
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint; 
using Dordaria.Core._Ability;
using Dordaria._GridEvent;
namespace  Dordaria.Core._Spell
{
    public class Detain:Spell
    {
        public Detain():base()
        {

        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;

            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");


            GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Return_To_Storage()
            {
                ThePiece = p,
                TheStorage = Grid.Current.GetHand_By_Side(Side)
            });
        }
    }
}

/*
 * Spell that, aimed at a piece on the grid, logs the cast and queues an event adding the Slow
 * ability to that piece; any other target is ignored.
 */
using CustomPrint;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Ability;
using Dordaria._GridEvent;

namespace Dordaria.Core._Spell
{
    public class Decrease_agility : Spell
    {
        public Decrease_agility()
            : base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            Piece p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            GridEventManager.instance.
                EnQueueEvent(new GridEvent_Add_Ability<Slow>() { ThePiece = p, source = this });
        }
    }
}

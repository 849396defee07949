/*
 * Spell that queues two ability events on a piece on the grid, Confused first and then
 * Buff_AttackUP with parameterX 3; any other target is ignored.
 */
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria.Core._Ability;
using Dordaria._GridEvent;

namespace  Dordaria.Core._Spell
{
    public class Incite : Spell
    {
        public Incite()
            : base()
        {

        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");
            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Add_Ability<Confused>() { ThePiece = p, source = this });
            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Add_Ability<Buff_AttackUP>() { ThePiece = p, parameterX = 3, source = this });
        }
    }
}

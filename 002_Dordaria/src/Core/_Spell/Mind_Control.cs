/*
 * Spell that queues a side change for a piece on the grid, then 5 damage to the caster's own hero,
 * looked up by e.Side.
 */
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent;

namespace  Dordaria.Core._Spell
{
    public class Mind_Control:Spell
    {
        public Mind_Control()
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
                new GridEvent_Change_Side() { ThePiece = p });

            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Hero_Damage() { damage = 5, source = this ,TheHero = Grid.Current.GetHero_By_Side(e.Side)});
        }
    }
}

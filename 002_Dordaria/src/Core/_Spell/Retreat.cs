using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent;
namespace  Dordaria.Core._Spell
{
    /// <summary>
    /// Returns a piece on the grid to a hand.
    /// </summary>
    public class Retreat:Spell
    {
        public Retreat()
            : base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            var g = Grid.Current;

            // The hand is chosen by the target piece's Side against the grid's own Side, not by e.Side.
            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Piece_Return_To_Storage() { ThePiece = p, TheStorage = p.Side==g.Side?g.Hand:g.Ehand});
        }
    }
}

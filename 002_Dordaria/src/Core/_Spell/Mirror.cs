/*
 * Spell that places a copy of a grid piece, owned by the caster's side, on one tile picked at
 * random from what SelectTiles returns for the square pattern. If there are no tiles, nothing is
 * created, and the copy enters with BattleCry 0.
 */
using CustomPrint;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;

namespace  Dordaria.Core._Spell
{
    public class Mirror : Spell
    {
        public Mirror()
            : base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p =  e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            var allposs = p.SelectTiles(Attacktypes.square, false);

            if (allposs.Count == 0) return;
            // With 3 tiles, a roll of 7 gives index 1; [0] then takes that entry's coordinates.
            var selectedpos = allposs[(int)Rand.Current.Next() % allposs.Count][0];

            p = Piece.Create_Piece(p, e.Side);

            GridEventManager.instance .EnQueueEvent(
                new GridEvent_Piece_Enter_Grid() { ThePiece = p, Coordinates = selectedpos, BattleCry = 0, Side = e.Side });
        }
    }
}

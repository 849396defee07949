/*
 * When this piece itself enters the grid, creates a piece of type parameterT for the opposite side
 * and queues its entry on a random tile from the square selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Rival : Ability
    {
        public Rival() : base() { }

        public override void Excute(GridEvent e)
        {

            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid Gp = (GridEvent_Piece_Enter_Grid)e;
                if (Gp.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<宿敌>");
                    List<List<IntPair>> tiles = new List<List<IntPair>>(Me.SelectTiles(Attacktypes.square, false));

                    int x = Rand.Current.Next();
                    // Checked before indexing so an empty selection never reaches the modulo; in
                    // that case the random draw above is simply unused.
                    if (tiles.Count == 0)
                    {
                        return;
                    }
                    // Only the first tile of the chosen group is used; for example, Next() 10 over
                    // 4 groups takes tiles[2][0].
                    IntPair X = tiles[x % tiles.Count][0];
                    // 1 - Me.Side flips the side: 0 gives 1 and 1 gives 0.
                    Piece P = Piece.Create_Piece(parameterT, 1 - Me.Side);
                    GridEventManager Em = GridEventManager.instance;
                    GridEvent_Piece_Enter_Grid GP = new GridEvent_Piece_Enter_Grid();
                    GP.ThePiece = P;
                    GP.Side = Me.Side;
                    GP.Coordinates = X;
                    GP.source = this;
                    Em.EnQueueEvent(GP);
                }
            }
        }
    }

}

/*
 * When its own piece enters the grid, this ability picks up to parameterX distinct random enemies
 * and queues adding a temporary Charmed ability to each one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Charm : Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = (_GridEvent.GridEvent_Piece_Enter_Grid)e;
                if (et.ThePiece == Me)
                {
                    List<Piece> charmedPieces = new List<Piece>();
                    for (int i = 0; i < parameterX; i++)
                    {
                        List<List<IntPair>> targets = Me.SelectEnemys() as List<List<IntPair>>;
                        // Enemies fetched again each round lose any already chosen in this loop,
                        // so the same piece is not charmed twice.
                        targets = targets.FindAll(t => !charmedPieces.Contains(Grid.Current[t[0]]));
                        if (targets.Count <= 0)
                        {
                            // With fewer enemies than parameterX the loop stops early: for
                            // example, parameterX 3 with 2 enemies charms 2.
                            return;
                        }
                        // Logged once for each charmed piece.
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + " 结算<" + AbilityName + ">");
                        int seed = Rand.Current.Next();
                        // The first coordinate of the chosen entry identifies the piece.
                        Piece selection = Grid.Current[targets[seed % targets.Count][0]];
                        charmedPieces.Add(selection);

                        _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                        _GridEvent.GridEvent_Add_Ability<Charmed> ee = new _GridEvent.GridEvent_Add_Ability<Charmed>();
                        ee.ThePiece = selection;
                        ee.temporary = true;
                        ee.source = this;
                        m.EnQueueEvent(ee);
                    }
                }
            }
        }

    }

   

   

 

}

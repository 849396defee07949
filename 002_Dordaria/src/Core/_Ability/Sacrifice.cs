/*
 * When this piece enters the grid, it kills one random ally picked from the whole-map selection,
 * or kills itself if that selection is empty. Both branches queue a GridEvent_Death with this
 * ability as source and the same LastWord value, rather than killing at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sacrifice : Ability
    {
        public Sacrifice() : base() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid Gp = (GridEvent_Piece_Enter_Grid)e;
                if (Gp.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName+" >");
                    List<List<IntPair>> allys = new List<List<IntPair>>(Me.SelectAllys(Attacktypes.wholemap,false));
                    // With no allies the piece pays the cost itself. The return skips the ally
                    // branch, which would otherwise take a modulo by zero.
                    if (allys.Count == 0)
                    {
                        GridEventManager Em = GridEventManager.instance;
                        GridEvent_Death Gd = new GridEvent_Death();
                        Gd.Victim = Me;
                        Gd.source = this;
                        Gd.LastWord = 1;
                        Em.EnQueueEvent(Gd);
                        return;
                    }
                    int x = Rand.Current.Next();
                    // Grid.Current is indexed by the first tile of the chosen group to get the
                    // piece standing there; for example, Next() 7 over 2 groups takes allys[1][0].
                    Piece P = Grid.Current[allys[x % allys.Count][0]];
                    GridEventManager Em1 = GridEventManager.instance;
                    GridEvent_Death Gd1= new GridEvent_Death();
                    Gd1.Victim = P;
                    Gd1.source = this;
                    Gd1.LastWord = 1;
                    Em1.EnQueueEvent(Gd1);
                }
            }
        }

    }
}

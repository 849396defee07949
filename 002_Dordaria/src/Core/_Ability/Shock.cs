/*
 * On entering the grid, stuns the enemies in its square selection by queuing a temporary Stunned
 * ability for each selected group, with this ability as source. Excute is the only hook shown, and
 * it reacts only when the entering piece is this one.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Shock : Ability
    {
        public Shock() : base() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid GPe = e as GridEvent_Piece_Enter_Grid;
                if (GPe.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    foreach (List<IntPair> V in Me.SelectEnemys(Attacktypes.square, true, false))
                    {
                        GridEventManager Gm = GridEventManager.instance;
                        GridEvent_Add_Ability<Stunned> Gda = new GridEvent_Add_Ability<Stunned>();
                        // Only the first tile of each group is read, so one Stunned event is
                        // queued per group.
                        Gda.ThePiece = Grid.Current[V[0]];
                        Gda.temporary = true;
                        Gda.source = this;
                        Gm.EnQueueEvent(Gda);
                    }
                }
            }
        }

    }

}

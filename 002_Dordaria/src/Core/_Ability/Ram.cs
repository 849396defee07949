/*
 * Battle-cry ram: when its piece enters the grid with a chosen target still on the grid, one
 * GridEvent_Piece_Move shifts both the target and the ramming piece by the offset from the ram to
 * the target. Targets offered are the pieces for which IsInRangeOf with the square pattern holds,
 * and a target is required.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria._Selector;

namespace Dordaria.Core._Ability
{
    public class Ram : Ability
    {
        public override void Excute(GridEvent e)
        {
                if (e is GridEvent_Piece_Enter_Grid)
                {
                    GridEvent_Piece_Enter_Grid ge = (GridEvent_Piece_Enter_Grid)e;
                    if (ge.ThePiece == Me)
                    {
                        Piece target = ge.BattleCry_Target as Piece;
                        // No target, or a target off the grid, skips the ram without logging
                        // anything.
                        if (target == null||target.Current_Postion!=CardState.Grid)
                            return;
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<"+AbilityName+">");
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Move()
                        {
                            moveInfo = new List<GridEvent_Piece_Move.MoveInfo>()
                            {
                                new GridEvent_Piece_Move.MoveInfo()
                                {
                                    // The target is listed before the ram. Example: ram at (1,1)
                                    // and target at (2,1) give offset (1,0). The target goes to
                                    // (3,1) and the ram to (2,1), the cell the target left.
                                    ThePiece = target,
                                    coordinate = target.Coordinate - Me.Coordinate,
                                    moveType = GridEvent_Piece_Move.MoveInfo.MoveType.relative,
                                },
                                new GridEvent_Piece_Move.MoveInfo()
                                {
                                    ThePiece = Me,
                                    coordinate = target.Coordinate - Me.Coordinate,
                                    moveType = GridEvent_Piece_Move.MoveInfo.MoveType.relative,
                                }
                            }

                        });
                    }
                }

            }

        //Target Selction
        public override List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            // Candidates are collected in the grid's piece order.
            List<ISelectableGridObject> uiefobs = new List<ISelectableGridObject>();
            foreach (Piece p in Grid.Current.All_Pieces_Sorted_By_Order)
            {
                if (p.IsInRangeOf(Me,Attacktypes.square))
                {
                    uiefobs.Add(p);
                }
            }
            return uiefobs;
        }
        public override bool Require_Battle_Cry_Target
        {
            get
            {
                return true;
            }
        }
    }
}

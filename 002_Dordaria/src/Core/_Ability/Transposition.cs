/*
 * Swaps this piece with a chosen piece when it enters the grid. GetBattleCryTarget offers every
 * piece inside this piece's square range, and the chosen one arrives as BattleCry_Target on the
 * enter event. Both moves go into a single GridEvent_Piece_Move, so the exchange is handled as one
 * event.
 */
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria._Selector;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Transposition : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var e_enter = (GridEvent_Piece_Enter_Grid) e;
                if (e_enter.ThePiece == Me)
                {
                    var target = e_enter.BattleCry_Target as Piece;
                    // The target must be a Piece that is still on the grid; otherwise nothing is
                    // queued.
                    if (target == null || target.Current_Postion != CardState.Grid) return; //检查合法性

                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    GridEventManager y = GridEventManager.instance;
                    GridEvent_Piece_Move _e = new GridEvent_Piece_Move();
                    // Both coordinates are read before the event is queued, so each piece is sent
                    // to the other's old square as absolute positions.
                    _e.moveInfo = new List<GridEvent_Piece_Move.MoveInfo>
                    {
                        new GridEvent_Piece_Move.MoveInfo
                        {
                            ThePiece = target, coordinate = Me.Coordinate,
                            moveType = GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                        },
                        new GridEvent_Piece_Move.MoveInfo
                        {
                            ThePiece = Me, coordinate = target.Coordinate,
                            moveType = GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                        },
                    };
                    y.EnQueueEvent(_e);
                }
            }
        }

        /// <summary>
        /// Lists candidates in the grid's order-sorted sequence, keeping those within square range
        /// of this piece; the list may be empty.
        /// </summary>
        public override List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            List<ISelectableGridObject> list = new List<ISelectableGridObject>();
            foreach (Piece piece in Grid.Current.All_Pieces_Sorted_By_Order)
            {
                if (piece.IsInRangeOf(Me, Attacktypes.square))
                {
                    list.Add(piece);
                }
            }

            return list;
        }

        /// <summary>
        /// Marks this ability as one that needs a battle-cry target.
        /// </summary>
        public override bool Require_Battle_Cry_Target => true;
    }
}

/*
 * Fortitude acts on its own piece's entry. It counts the enemy groups in square range and queues
 * one Buff_HPUP on itself, worth ParameterX per group and capped at ParameterY.
 */
using Dordaria._GridEvent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//鼓舞：此格登场后，根据范围内的对方眷属数量，每个提升X点生命值（最高Y点）
namespace Dordaria.Core._Ability
{
    public class Fortitude : Ability
    {
        public Fortitude() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid _e = (GridEvent_Piece_Enter_Grid)e;

                if (_e.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename +"("+Me.X+","+Me.Y+ ")结算<" + AbilityName + ">");

                    IEnumerable<List<IntPair>> iter = Me.SelectEnemys(Attacktypes.square, true, false);
                    // With no enemies in range, no buff event is queued at all, rather than one
                    // worth zero.
                    if ((iter as List<List<IntPair>>).Count == 0) { return; }
                    // The count is of groups, not cells. Example: 3 groups with ParameterX 2 and
                    // ParameterY 5 gives min(5, 6) = 5, and 2 groups gives 4.
                    int value = Mathf.Min(ParameterY, (iter as List<List<IntPair>>).Count * ParameterX);

                    GridEventManager manager = GridEventManager.instance;
                    GridEvent_Add_Ability<Buff_HPUP> event_ = new GridEvent_Add_Ability<Buff_HPUP>();
                    event_.ThePiece = Me;
                    event_.parameterX = value;
                    event_.source = this;
                    manager.EnQueueEvent(event_);
                }
            }
        }
    }
}

/*
 * A battle-cry ability: when its own piece enters the grid, it queues an attack buff and an HP
 * buff on the chosen target. Require_Battle_Cry_Target returns true, and GetBattleCryTarget offers
 * pieces on Me's side as candidates. The chosen target arrives in the entry event's
 * BattleCry_Target.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria._Selector;

namespace Dordaria.Core._Ability
{
    public class Bless:Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = (_GridEvent.GridEvent_Piece_Enter_Grid)e;
                if (et.ThePiece == Me)
                {
                    Piece target = et.BattleCry_Target as Piece;
                    // There is no effect if there is no target, if the target is not a Piece, or
                    // if it has left the grid by the time this runs.
                    if (target == null||target.Current_Postion!=CardState.Grid)
                    {
                        return;
                    }
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    // Attack rises by parameterX and HP by ParameterY. Each comes as a separate
                    // buff ability, whose OnRemove takes its own amount back.
                    _GridEvent.GridEvent_Add_Ability<Buff_AttackUP> ee = new _GridEvent.GridEvent_Add_Ability<Buff_AttackUP>();
                    ee.ThePiece = target;
                    ee.parameterX = this.parameterX;
                    ee.source = this;
                    m.EnQueueEvent(ee);
                    _GridEvent.GridEventManager m1 = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Add_Ability<Buff_HPUP> ee1 = new _GridEvent.GridEvent_Add_Ability<Buff_HPUP>();
                    ee1.ThePiece = target;
                    ee1.parameterX = this.ParameterY;
                    ee1.source = this;
                    m1.EnQueueEvent(ee1);
                }
            }
        }
        public override List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            // The list follows All_Pieces_Sorted_By_Order and can include Me if Me is already
            // among those pieces.
            List<ISelectableGridObject> list = new List<ISelectableGridObject>();
            foreach (Piece piece in Grid.Current.All_Pieces_Sorted_By_Order)
            {
                if (piece.Side == Me.Side)
                {
                    list.Add(piece);
                }
            }
            return list;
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

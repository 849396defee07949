/*
 * Fear_aura reacts to pieces entering the grid in two stages. AfterEvent, hooked by Register on
 * GridEvent_Piece_Enter_Grid, only queues a GridEvent_Apply_Ability when an enemy enters this
 * piece's range. Excute does the real work when such an apply runs. It handles the piece's own
 * entry by debuffing every enemy found by SelectEnemys, and an enemy's entry by debuffing just
 * that entrant. Each debuff is queued as a GridEvent_Add_Ability<Buff_AttackDOWN> carrying
 * parameterX, so nothing is changed directly here. Register and Disregister must stay paired so a
 * removed ability stops hearing entry events.
 */
using Dordaria._GridEvent;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Animation.UIAnimation;
//威压领域：登场后，为范围内的对方眷属施加攻击力下降，对方眷属进入范围时也施加

namespace Dordaria.Core._Ability
{
    public class Fear_aura:Ability
    {
        public Fear_aura() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid _e = (GridEvent_Piece_Enter_Grid)e;

                // Own entry: every enemy already inside the square range is debuffed at once.
                if (_e.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "("+Me.X+","+Me.Y+") 结算<" + AbilityName + ">");

                    // SelectEnemys returns groups of coordinates, and the cast expects a List.
                    // Every cell of every group gets its own event, so a group with several cells
                    // yields several debuffs.
                    List<List<IntPair>> iter = (List<List<IntPair>>)Me.SelectEnemys(Attacktypes.square, true, false);
                    for (int i = 0; i < iter.Count; i++)
                    {
                        for (int j = 0; j < iter[i].Count; j++)
                        {
                            GridEventManager manager = GridEventManager.instance;
                            GridEvent_Add_Ability<Buff_AttackDOWN> event_ = new GridEvent_Add_Ability<Buff_AttackDOWN>();
                            event_.ThePiece = Grid.Current[iter[i][j]];
                            event_.parameterX = parameterX;
                            event_.source = this;
                            manager.EnQueueEvent(event_);
                        }
                    }
                }
                else if (Me.Current_Postion == CardState.Grid && _e.ThePiece.Side != Me.Side && _e.ThePiece.IsInRangeOf(Me,Attacktypes.square))
                {
                    // Reached only for another piece: it must be on the other side and inside this
                    // piece's square range, and this piece must itself be on the grid.
                    CustomPrint.Q.print(Me.Piecename + "("+Me.X+","+Me.Y+")结算<" + AbilityName + ">");
                    GridEventManager manager=GridEventManager.instance;
                    GridEvent_Add_Ability<Buff_AttackDOWN> event_ = new GridEvent_Add_Ability<Buff_AttackDOWN>();
                    event_.ThePiece = _e.ThePiece; 
                    event_.parameterX = parameterX;
                    event_.source = this;
                    manager.EnQueueEvent(event_);
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid _e = (GridEvent_Piece_Enter_Grid)e;

                // The piece's own entry is never queued from here; only other pieces' entries
                // trigger the delayed apply.
                if (_e.ThePiece != Me)
                {
                    // The same three conditions are checked again in Excute when the queued apply
                    // finally runs.
                    if (Me.Current_Postion == CardState.Grid && _e.ThePiece.Side != Me.Side && _e.ThePiece.IsInRangeOf(Me, Attacktypes.square))
                    {
                        CustomPrint.Q.print(Me.Piecename+"(" + Me.X +","+Me.Y+")<" + AbilityName + ">被触发");
                        GridEventManager manager = GridEventManager.instance;
                        GridEvent_Apply_Ability ability = new GridEvent_Apply_Ability();
                        ability.TheAbility = this;
                        ability.Parameter_event = _e;
                        manager.EnQueueEvent(ability);
                    }
                }
            }
        }

        public override void Register()
        {
            GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Moves this piece to a random empty tile once the damage it has taken adds up to ParameterX. For
 * each hit, AfterEvent adds Damage plus AddDamage to ParameterY. At or above the threshold, and
 * only while on the grid, it queues an apply event and resets the tally. Excute then queues an
 * absolute move to a random empty tile anywhere on the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core._Tile;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Escape : Ability
    {
        public Escape() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = (GridEvent_Damage)e;
                if (g.Victim == Me)
                {

                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 本回合内受到的伤害为" + ParameterY + ",发动了 < " + AbilityName + ">");
                    List<Tile> el = Grid.Current.Empty_Tile;
                    // With no empty tile, the apply ends here. The tally has already been reset,
                    // so no move is made for that threshold.
                    if (el.Count == 0)
                    {
                        return;
                    }
                    // The tile index is the random draw modulo the number of empty tiles.
                    IntPair m = el[Rand.Current.Next() % el.Count].Coordinate;
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Move
                    {
                        moveInfo = new List<GridEvent_Piece_Move.MoveInfo>()
                        {
                            new GridEvent_Piece_Move.MoveInfo
                            {
                                ThePiece = Me,
                                coordinate = m,
                                moveType = GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                            }
                        }
                    });
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = (GridEvent_Damage)e;
                if (g.Victim == Me)
                {
                    // Example: with ParameterX 5, hits of 2 and 3 bring ParameterY to 5 and
                    // trigger the move. The tally also grows while the piece is off the grid.
                    ParameterY += g.Damage + g.AddDamage;
                    if (Me.Current_Postion == CardState.Grid && ParameterY >= ParameterX)
                    {
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability
                        {
                            TheAbility = this,
                            Parameter_event = e
                        });
                        ParameterY = 0;
                    }
                }
            }
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Summons ParameterY copies of another allied piece onto random nearby tiles when that piece
 * enters the grid. The piece must have rarity at most ParameterX, and this piece must be on the
 * grid. AfterEvent filters the entry, caps triggers at ParameterZ per battle phase through count,
 * and queues an apply event. Excute checks the same filter again when that queued event runs, so
 * nothing is made if the conditions changed, and then queues one entry event per copy. count is
 * reset after each battle phase end while this piece is on the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Doll_Copy : Ability
    {
        /// <summary>
        /// Number of triggers since the last battle phase end; compared against ParameterZ.
        /// </summary>
        private int count;
        public Doll_Copy() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid g = (GridEvent_Piece_Enter_Grid)e;
                if (Me.Current_Postion == CardState.Grid && g.ThePiece != null && g.ThePiece != Me && g.ThePiece.Rarity <= ParameterX && g.ThePiece.Side == Me.Side && g.ThePiece.Current_Postion == CardState.Grid)
                {
                    // Entries whose source is any Doll_Copy are skipped. Copies placed here
                    // therefore never trigger this or another Doll_Copy and cannot chain.
                    if (g.source == null || !g.source.GetType().Equals(GetType()))
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                        // Tiles are computed once and each chosen tile is removed, so copies
                        // queued in this loop never share a tile.
                        List<List<IntPair>> l = (List<List<IntPair>>)g.ThePiece.SelectTiles(Attacktypes.square);
                        for (int i = 0; i < ParameterY; i++)
                        {
                            // A random number is drawn on every pass, even when no tile is left,
                            // so the generator advances ParameterY times either way.
                            int r = Rand.Current.Next();
                            // Example: with ParameterY 3 and only two free tiles, two copies are
                            // queued and the third pass places nothing.
                            if (l.Count != 0)
                            {
                                int idx = r % l.Count;
                                IntPair choice = l[idx][0];
                                l.RemoveAt(idx);
                                Piece copy = Piece.Create_Piece(g.ThePiece, Me.Side);
                                // Clears Ability entries from the copy's Abilitylist before the
                                // copy enters the grid.
                                copy.Abilitylist.RemoveAll<Ability>();
                                GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid()
                                {
                                    ThePiece = copy,
                                    Side = Me.Side,
                                    Coordinates = choice,
                                    source = this
                                });
                            }
                        }
                    }
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid g = e as GridEvent_Piece_Enter_Grid;
                if (Me.Current_Postion == CardState.Grid && g.ThePiece != null && g.ThePiece != Me && g.ThePiece.Rarity <= ParameterX && g.ThePiece.Side == Me.Side && g.ThePiece.Current_Postion == CardState.Grid)
                {
                    if (g.source == null || !g.source.GetType().Equals(GetType()))
                    {
                        // Example: with ParameterZ 2, a third qualifying entry in the same battle
                        // phase is ignored until count is reset.
                        if (count < ParameterZ)
                        {
                            count++;
                            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e });
                        }
                    }
                }
            }
            if (e is GridEvent_After_Battle_Phase_End && Me.Current_Postion == CardState.Grid)
            {
                count = 0;
            }
        }

        public override void Register()
        {
            GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }
    }
}

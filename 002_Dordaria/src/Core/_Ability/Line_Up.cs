/*
 * When its owner enters the grid, counts same-side pieces in its column and in its row, with Me
 * included in both counts. Each line whose count exceeds ParameterY gives every other same-side
 * piece in that line a Shield with parameterX 1. Me is the only tile shared by both lines and it
 * is excluded, so one entry never gives a piece two shields.
 */
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Line_Up : Ability
    {

        public override void Excute(GridEvent e)
        {

            if (e is GridEvent_Piece_Enter_Grid)
            {

                GridEvent_Piece_Enter_Grid ev = (GridEvent_Piece_Enter_Grid)e;
                if (ev.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    int count_h = 0;
                    int count_v = 0;

                    // Scans the full board height in Me's column; tiles without a piece hold null.
                    for (int y = 0; y < Grid.Current.Game_setting.height; y++)
                    {
                        var p = Grid.Current.Tilelist[Me.X, y].Piece;
                        if (p != null && p.Side == Me.Side)
                        {
                            count_v += 1;
                        }
                    }

                    // Scans the full board width in Me's row.
                    for (int x = 0; x < Grid.Current.Game_setting.width; x++)
                    {
                        var p = Grid.Current.Tilelist[x, Me.Y].Piece;
                        if (p != null && p.Side == Me.Side)
                        {
                            count_h += 1;
                        }
                    }

                    // Strictly greater. With ParameterY 2, Me plus two allies in the column gives
                    // count_v 3 and both allies are shielded; Me plus one ally gives 2 and nothing
                    // happens.
                    if (count_v > ParameterY)
                    {
                        for (int y = 0; y < Grid.Current.Game_setting.height; y++)
                        {
                            var p = Grid.Current.Tilelist[Me.X, y].Piece;
                            // Me counts toward the threshold but never receives the shield.
                            if (p != null && p!=Me && p.Side == Me.Side)
                            {
                                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Shield>()
                                {
                                    ThePiece = p,
                                    parameterX = 1,
                                    source = this
                                });
                            }
                        }
                    }
                    if (count_h > ParameterY)
                    {
                        for (int x = 0; x < Grid.Current.Game_setting.width; x++)
                        {
                            var p = Grid.Current.Tilelist[x, Me.Y].Piece;
                            if (p != null && p != Me && p.Side == Me.Side)
                            {
                                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Shield>()
                                {
                                    ThePiece = p,
                                    parameterX = 1,
                                    source = this
                                });
                            }
                        }
                    }

                }
            }
        }

    }
}

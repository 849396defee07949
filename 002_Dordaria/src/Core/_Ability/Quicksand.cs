/*
 * Pulls pieces toward its own piece. At its configured timing it scans outward in eight directions
 * and moves the nearest piece in each direction to the adjacent cell on that side. AfterEvent
 * checks the timing and enqueues a GridEvent_Apply_Ability, which leads to Excute doing the work.
 * Register and Disregister hook the same timing.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Quicksand : Ability
    {
        /// <summary>
        /// Trigger timing used by Excute, AfterEvent, Register, Disregister and the generated
        /// description.
        /// </summary>
        [SerializeField]
        Ability.Trigger_Timing timing;

        #region Description
        public override string Description
        {
            get
            {
                // A non-empty MDescription overrides the generated text, including the creator
                // suffix.
                if (MDescription.Description != string.Empty) return MDescription.Description;
                string str = Str(timing).Value;
                str += new Multiple_Language_String("从左，左上，上，右上，右，右下，下，左下8个方向各吸引一名距离该随从最近的随从，将其移动至该随从周围", "hand").Value;
                if (this.Created_by != null) str = str + "<i>[来自 " + this.Created_by.SourceName + "]</i>";
                return str;
            }
        }
        #endregion

        public override void Excute(GridEvent e)
        {

            if (e.GoodTimeing(timing, Me) && Me != null && Me.Current_Postion == CardState.Grid)
            {

                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                int[] from = new int[] { Me.X, Me.Y };
                // One offset table serves both axes. The nested loops give all nine combinations,
                // and skipping the zero-zero pair leaves eight directions.
                int[] vectorX = new int[] { -1, 0, 1 };
                int px = 0, py = 0;
                List<GridEvent_Piece_Move.MoveInfo> mf = new List<GridEvent_Piece_Move.MoveInfo>();
                for (px = 0; px < 3; px++)
                {
                    for (py = 0; py < 3; py++)
                    {
                        if (vectorX[px] == 0 && vectorX[py] == 0)
                        {
                            continue;
                        }
                        int i = 1;
                        int sx = Me.X + vectorX[px] * i;
                        int sy = Me.Y + vectorX[py] * i;
                        // Walks cell by cell in one direction until it leaves the board bounds
                        // given by Game_setting width and height.
                        while (0 <= sx && sx < Grid.Current.Game_setting.width && 0 <= sy && sy < Grid.Current.Game_setting.height)
                        {
                            Piece p = Grid.Current[new IntPair(sx, sy)];
                            if (p != null)
                            {
                                // A piece that is already adjacent (i == 1) is not moved, but it
                                // still ends the scan, so nothing behind it is pulled. Example:
                                // own piece at (2,2), direction (1,0), first piece at (5,2) is
                                // found at i = 3 and moved to (3,2).
                                if (i != 1)
                                {
                                    mf.Add(new GridEvent_Piece_Move.MoveInfo()
                                    {
                                        ThePiece = p,
                                        coordinate = this.Me.Coordinate + new IntPair(vectorX[px], vectorX[py]),
                                        moveType = GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                                    });
                                }
                                break;
                            }
                            i++;
                            sx = Me.X + vectorX[px] * i;
                            sy = Me.Y + vectorX[py] * i;
                        }

                    }
                }
                // The move event is enqueued even when no moves were collected.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Move()
                {
                    moveInfo = mf
                });
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e.GoodTimeing(timing, Me) && Me != null && Me.Current_Postion == CardState.Grid)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = e,
                });
            }
        }
        public override void Register()
        {
            QuickRegister(timing);
        }
        public override void Disregister()
        {
            QuickDisegister(timing);
        }
    }

}

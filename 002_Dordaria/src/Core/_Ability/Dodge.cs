/*
 * Lets a piece hit by damage from another piece jump to a different tile before the damage
 * resolves. If the attacker can no longer reach it, the hit is cancelled. BeforeEvent runs the
 * apply event at once instead of queueing it, so Excute finishes the move and sets the damage
 * event's successful flag before that event continues. range picks which tiles are candidates, and
 * move_type picks how one is chosen. ReplaceXYZT fills the description placeholders from the same
 * two fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;


namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Dodge : Ability
    {
        public enum Move_Type { random, smart }
        public Move_Type move_type;
        public Effect_Range range;
        public Dodge() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = e as GridEvent_Damage;
                if (g.Victim == Me && g.source is Piece)
                {
                    Piece s = g.source as Piece;
                    List<IntPair> list;
                    // A range value other than the three handled ends the call with no move.
                    switch (range)
                    {
                        case Effect_Range.near:
                            list = (List<IntPair>)Me.SelectTiles(Attacktypes.square);
                            break;
                        case Effect_Range.attack_range:
                            list = (List<IntPair>)Me.SelectTiles(Attacktypes.square, true);
                            break;
                        case Effect_Range.whole_map:
                            list = (List<IntPair>)Me.SelectTiles(Attacktypes.wholemap);
                            break;
                        default:
                            return;
                    }

                    if (list.Count == 0)
                    {
                        return;
                    }

                    IntPair choice;
                    switch (move_type)
                    {
                        case Move_Type.random:
                            // The index is the random draw modulo the count; for example, a draw
                            // of 12 over 5 tiles picks index 2. A randomly chosen tile may still
                            // be inside the attacker's reach.
                            choice = list[Rand.Current.Next() % list.Count];
                            break;
                        case Move_Type.smart:
                            // Smart mode drops every candidate tile that the attacker's square
                            // selection contains and picks among the rest. When none remain, it
                            // falls back to the full list.
                            List<IntPair> danger = (List<IntPair>)s.SelectEnemys(Attacktypes.square, true, true);
                            List<IntPair> safe = list.FindAll((i) => { return !danger.Contains(i); });
                            if (safe.Count == 0)
                            {
                                choice = list[Rand.Current.Next() % list.Count];
                            }
                            else
                            {
                                choice = safe[Rand.Current.Next() % safe.Count];
                            }
                            break;
                        default:
                            return;
                    }

                    // The move runs directly instead of being enqueued, so the new position is
                    // already in place for the range check below.
                    new GridEvent_Piece_Move
                    {
                        moveInfo = new List<GridEvent_Piece_Move.MoveInfo>() { new GridEvent_Piece_Move.MoveInfo()
            {
                ThePiece = Me,
                coordinate = choice,
                moveType = GridEvent_Piece_Move.MoveInfo.MoveType.absolute
            } }
                    }.Excute();
                    // The damage is marked unsuccessful only when the attacker's range no longer
                    // covers this piece; otherwise the piece moves and still takes the hit.
                    if (!s.IsInMyRange(Me))
                    {
                        g.successful = false;
                    }
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = e as GridEvent_Damage;
                if (g.Victim == Me && g.source is Piece)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = g }.Excute();
                }
            }
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }

        /// <summary>
        /// Replaces %Move_Type with the text for the current mode and %Range with the range's short
        /// text, then lets the base class fill the remaining placeholders.
        /// </summary>
        public override string ReplaceXYZT(string s, int? X = null, int? Y = null, int? Z = null, Piece T = null, Ability A = null)
        {
            switch (move_type)
            {
                case Move_Type.random:
                    s = s.Replace("%Move_Type", new Multiple_Language_String("随机", "current attack").Value);
                    break;
                case Move_Type.smart:
                    s = s.Replace("%Move_Type", new Multiple_Language_String("能够成功闪避的", "current attack").Value);
                    break;
            }
            s = s.Replace("%Range", Ope_Short.Str(range).Value);
            return base.ReplaceXYZT(s, X, Y, Z, T, A);
        }
    }
}

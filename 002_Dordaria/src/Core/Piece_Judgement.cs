/*
 * IntPair is a grid coordinate pair. Piece_Judgement is an inspector-configured piece filter:
 * Match first checks the side relative to a reference piece, then applies one criterion by tag, by
 * value comparison or by position. Value comparisons take their operator from Ope_Short.GetFunc.
 * Highest and Lowest instead scan a candidate list. ToString assembles a localized phrase
 * describing the same filter from Multiple_Language_String pieces.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Dordaria.Core.ShortCut;
using Dordaria.Other.Multiple_Language_Support;

namespace Dordaria.Core
{
    [System.Serializable]
    public struct IntPair
    {
        [SerializeField] public int x;
        [SerializeField] public int y;

        public IntPair(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Equality is field-wise, so two pairs with the same x and y are equal whichever way they
        /// were built.
        /// </summary>
        public static bool operator ==(IntPair i1, IntPair i2)
        {
            return i1.x == i2.x && i1.y == i2.y;
        }

        public static bool operator !=(IntPair i1, IntPair i2)
        {
            return !(i1 == i2);
        }

        public static IntPair operator +(IntPair i1, IntPair i2)
        {
            return new IntPair(i1.x + i2.x, i1.y + i2.y);
        }

        public static IntPair operator -(IntPair i1, IntPair i2)
        {
            return new IntPair(i1.x - i2.x, i1.y - i2.y);
        }

        public static IntPair operator *(IntPair i1, int n)
        {
            return new IntPair(i1.x * n, i1.y * n);
        }

        /// <summary>
        /// Reflects i1 through i2, computed as 2*i2 - i1. For example, (1,1) | (2,3) gives (3,5).
        /// </summary>
        public static IntPair operator |(IntPair i1, IntPair i2)
        {
            return i2 * 2 - i1;
        }

        /// <summary>
        /// Produces "x y" with one space, for example "2 3".
        /// </summary>
        public override string ToString()
        {
            return x.ToString() + " " + y.ToString();
        }

        /// <summary>
        /// Sentinel for "no position"; it can be tested with == because equality compares fields.
        /// </summary>
        public static IntPair None = new IntPair(-1, -1);
    }

    /// <summary>
    /// Holds lists of refusal reasons for a target and of reasons to ignore; HasPiece is one reason
    /// key.
    /// </summary>
    public class AvailableTargetJugement
    {
        public const string HasPiece = "HasPiece";

        public List<string> refuse_raison = new List<string>();

        public List<string> ignore_refuse_raison = new List<string>();
    }

    [System.Serializable]
    /// <summary>
    /// 用于随从的筛选
    /// </summary>
    public class Piece_Judgement
    {

        [SerializeField] private Side_Judgement side_Judgement;
        [SerializeField] private Judgement_type judgement;

        [SerializeField] private Piece_Property Property;
        [SerializeField] private Comparator Compar;
        [SerializeField] private Reference @ref;
        [SerializeField] private int Value;
        [SerializeField] private Piece_Property ref_property;

        [SerializeField] private bool hastag;
        [SerializeField] private PieceTag tag;

        [SerializeField] private Position_Test position_Test;
        public enum Side_Judgement
        {
            Any, Ally, Enemy
        }
        public enum Judgement_type
        {
            None, ByTag, ByValue, ByPosition
        }
        public enum Piece_Property
        {
            Current_Attack, Current_Max_Hp, Original_Attack, Current_Hp, Original_HP, Lost_HP, Order, Rarity,
        }
        public enum Position_Test
        {
            Same_Raw, Same_Colonm, Same_Line, Near, In_My_Attack_Range, In_Targets_Attack_Range
        }
        public enum Reference
        {
            Value, My, Targets
        }

        /// <summary>
        /// Returns false for a null p. ref_p is read by the Ally and Enemy side checks, by
        /// Reference.My and by every position test, so it must be set in those cases. ref_plist is
        /// read only by Highest and Lowest.
        /// </summary>
        public bool Match(Piece p, Piece ref_p = null, List<Piece> ref_plist = null, int? X = null, int? Y = null, int? Z = null)
        {
            if(p == null)
            {
                return false;
            }

            // Any skips the side check; Ally and Enemy compare p.Side with ref_p.Side.
            switch (side_Judgement)
            {
                case Side_Judgement.Ally:
                    if (p.Side != ref_p.Side)
                    {
                        return false;
                    }
                    break;
                case Side_Judgement.Enemy:
                    if (p.Side == ref_p.Side)
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }

            switch (judgement)
            {
                case Judgement_type.None:
                    return true;

                case Judgement_type.ByTag:
                    // With hastag true the piece must carry the tag; with hastag false it must
                    // lack it.
                    return hastag == p.Tags.Contains(tag);

                case Judgement_type.ByValue:

                    switch (Compar)
                    {
                        case Comparator.Higher:
                        case Comparator.Lower:
                        case Comparator.Equal:
                        case Comparator.Higher_Equal:
                        case Comparator.Lower_Equal:
                            // Value compares p's Property with the fixed Value. My compares it
                            // with ref_p's ref_property. Targets compares two properties of p
                            // itself; for example, Current_Hp Lower Current_Max_Hp keeps only
                            // damaged pieces.
                            switch (@ref)
                            {
                                case Reference.Value:
                                    return Ope_Short.GetFunc(Compar)(p[Property], Value);
                                case Reference.My:
                                    return Ope_Short.GetFunc(Compar)(p[Property], ref_p[ref_property]);
                                case Reference.Targets:
                                    return Ope_Short.GetFunc(Compar)(p[Property], p[ref_property]);
                                default:
                                    break;
                            }
                            break;

                        // Passes when no candidate is strictly greater, so tied pieces all pass,
                        // an empty list lets everything pass, and p need not be in the list.
                        case Comparator.Highest:
                            return !ref_plist.Exists(x => x[Property] > p[Property]);

                        case Comparator.Lowest:
                            return !ref_plist.Exists(x => x[Property] < p[Property]);

                        default:
                            return false;
                    }
                    break;

                case Judgement_type.ByPosition:

                    switch (position_Test)
                    {
                        // Same_Raw compares X and Same_Colonm compares Y. Near uses a distance of
                        // at most 1 on both axes, so diagonals count and ref_p itself also passes.
                        case Position_Test.Same_Raw:
                            return ref_p.X == p.X;
                        case Position_Test.Same_Colonm:
                            return ref_p.Y == p.Y;
                        case Position_Test.Same_Line:
                            return ref_p.X == p.X || ref_p.Y == p.Y;
                        case Position_Test.Near:
                            return Math.Abs(ref_p.X - p.X) <= 1 && Math.Abs(ref_p.Y - p.Y) <= 1;
                        // In_My_Attack_Range asks whether ref_p can reach p;
                        // In_Targets_Attack_Range asks the reverse.
                        case Position_Test.In_My_Attack_Range:
                            return ref_p.IsInMyRange(p);
                        case Position_Test.In_Targets_Attack_Range:
                            return p.IsInMyRange(ref_p);
                        default:
                            break;
                    }
                    break;

                default:
                    return false;
            }
            // Reached when a nested switch breaks out, for example on an unhandled Reference or
            // Position_Test value.
            return false;
        }

        /// <summary>
        /// Builds the phrase in this order: criterion, possessive particle, side word, then the
        /// noun for a piece. The ByTag and None criteria add no particle.
        /// </summary>
        public override string ToString()
        {
            string s = string.Empty;
            switch (judgement)
            {
                case Judgement_type.None:
                    break;
                case Judgement_type.ByTag:
                    // A negation word is prefixed only when the filter requires the tag to be
                    // absent.
                    s += !hastag ? new Multiple_Language_String("非", "not", "", "").Value : new Multiple_Language_String("", "", "", "").Value;
                    s += Ope_Short.Str(tag).Value;
                    break;
                case Judgement_type.ByValue:
                    switch (Property)
                    {
                        case Piece_Property.Current_Attack:
                            s += new Multiple_Language_String("当前攻击力", "current attack", "", "").Value;
                            break;
                        case Piece_Property.Current_Max_Hp:
                            s += new Multiple_Language_String("当前最大生命值", "current max Hp", "", "").Value;
                            break;
                        case Piece_Property.Original_Attack:
                            s += new Multiple_Language_String("原始攻击力", "original attack", "", "").Value;
                            break;
                        case Piece_Property.Current_Hp:
                            s += new Multiple_Language_String("当前生命值", "current Hp", "", "").Value;
                            break;
                        case Piece_Property.Original_HP:
                            s += new Multiple_Language_String("原始生命值", "original HP", "", "").Value;
                            break;
                        case Piece_Property.Lost_HP:
                            s += new Multiple_Language_String("损失生命值", "lost HP", "", "").Value;
                            break;
                        case Piece_Property.Order:
                            s += new Multiple_Language_String("行动顺序", "action order", "", "").Value;
                            break;
                        case Piece_Property.Rarity:
                            s += new Multiple_Language_String("稀有度", "rarity", "", "").Value;
                            break;
                        default:
                            break;
                    }
                    switch (Compar)
                    {
                        case Comparator.Higher:
                        case Comparator.Lower:
                        case Comparator.Equal:
                        case Comparator.Higher_Equal:
                        case Comparator.Lower_Equal:
                            // The comparator word comes first, followed by either the number or an
                            // owner word plus the name of the compared property.
                            s += Ope_Short.Str(Compar).Value;
                            switch (@ref)
                            {
                                case Reference.Value:
                                    s += Value;
                                    break;
                                case Reference.My:
                                case Reference.Targets:
                                    switch (@ref)
                                    {
                                        case Reference.My:
                                            s += new Multiple_Language_String("此随从", "my", "", "").Value;
                                            break;
                                        case Reference.Targets:
                                            s += new Multiple_Language_String("目标", "targets's", "", "").Value;
                                            break;
                                        default:
                                            break;
                                    }
                                    switch (ref_property)
                                    {
                                        case Piece_Property.Current_Attack:
                                            s += new Multiple_Language_String("当前攻击力", "current attack", "", "").Value;
                                            break;
                                        case Piece_Property.Current_Max_Hp:
                                            s += new Multiple_Language_String("当前最大生命值", "current max Hp", "", "").Value;
                                            break;
                                        case Piece_Property.Original_Attack:
                                            s += new Multiple_Language_String("原始攻击力", "original attack", "", "").Value;
                                            break;
                                        case Piece_Property.Current_Hp:
                                            s += new Multiple_Language_String("当前生命值", "current Hp", "", "").Value;
                                            break;
                                        case Piece_Property.Original_HP:
                                            s += new Multiple_Language_String("原始生命值", "original HP", "", "").Value;
                                            break;
                                        case Piece_Property.Lost_HP:
                                            s += new Multiple_Language_String("损失生命值", "lost HP", "", "").Value;
                                            break;
                                        case Piece_Property.Order:
                                            s += new Multiple_Language_String("行动顺序", "action order", "", "").Value;
                                            break;
                                        case Piece_Property.Rarity:
                                            s += new Multiple_Language_String("稀有度", "rarity", "", "").Value;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        // Highest and Lowest need no reference value, so only the comparator word
                        // is added.
                        case Comparator.Highest:
                        case Comparator.Lowest:
                            s += Ope_Short.Str(Compar).Value;
                            break;
                    }
                    s += new Multiple_Language_String("的", "", "", "").Value;
                    break;
                case Judgement_type.ByPosition:
                    switch (position_Test)
                    {
                        case Position_Test.Same_Raw:
                            s += new Multiple_Language_String("同一行", "", "", "").Value;
                            break;
                        case Position_Test.Same_Colonm:
                            s += new Multiple_Language_String("同一列", "", "", "").Value;
                            break;
                        case Position_Test.Same_Line:
                            s += new Multiple_Language_String("同一直线", "", "", "").Value;
                            break;
                        case Position_Test.Near:
                            s += new Multiple_Language_String("周围", "", "", "").Value;
                            break;
                        case Position_Test.In_My_Attack_Range:
                            s += new Multiple_Language_String("攻击范围内", "", "", "").Value;
                            break;
                        case Position_Test.In_Targets_Attack_Range:
                            s += new Multiple_Language_String("目标的攻击范围内", "", "", "").Value;
                            break;
                    }
                    s += new Multiple_Language_String("的", "", "", "").Value;
                    break;
            }

            // The side word goes right before the final noun; Any adds nothing.
            switch (side_Judgement)
            {
                case Side_Judgement.Ally:
                    s += new Multiple_Language_String("友方", "", "", "").Value;
                    break;
                case Side_Judgement.Enemy:
                    s += new Multiple_Language_String("敌方", "", "", "").Value;
                    break;
                case Side_Judgement.Any:
                    break;
                default:
                    break;
            }
            s += new Multiple_Language_String("随从", "", "", "").Value;

            return s;
        }
    }
}

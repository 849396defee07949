/*
 * Turns game enum values into Multiple_Language_String labels and comparison enums into integer
 * predicates. Every method is static and keeps no state, so none of them needs the MonoBehaviour
 * instance. Each Str overload maps one enum to a freshly built four-string label and falls back to
 * four empty strings for any value it does not list. QComparer and GetFunc both return a Func<int,
 * int, bool> whose first argument is the left side of the comparison. They differ on values they
 * cannot express: QComparer returns null and GetFunc throws.
 */
using System;
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;
namespace Dordaria.Core.ShortCut
{
    public class Ope_Short : MonoBehaviour
    {
        /// <summary>
        /// Builds a new label on each call, so callers get separate objects even for the same tag;
        /// the four strings go to the constructor in the same slot order as in the other overloads.
        /// </summary>
        public static Multiple_Language_String Str(PieceTag tag)
        {
            switch (tag)
            {
                case PieceTag.Unknown:
                    return (new Multiple_Language_String("未知", "hand", "", ""));
                case PieceTag.Human:
                    return (new Multiple_Language_String("人类", "hand", "", ""));
                case PieceTag.Doll:
                    return (new Multiple_Language_String("人偶", "hand", "", ""));
                case PieceTag.Beast:
                    return (new Multiple_Language_String("兽族", "hand", "", ""));
                case PieceTag.Giant:
                    return (new Multiple_Language_String("巨人", "hand", "", ""));
                case PieceTag.Elf:
                    return (new Multiple_Language_String("精灵", "hand", "", ""));
                case PieceTag.Fairy:
                    return (new Multiple_Language_String("妖精", "hand", "", ""));
                case PieceTag.Undead:
                    return (new Multiple_Language_String("亡灵", "hand", "", ""));
                case PieceTag.Aquarium:
                    return (new Multiple_Language_String("水族", "hand", "", ""));
                case PieceTag.Dragon:
                    return (new Multiple_Language_String("龙", "hand", "", ""));
                case PieceTag.Angel:
                    return (new Multiple_Language_String("天使", "hand", "", ""));
                case PieceTag.Demon:
                    return (new Multiple_Language_String("恶魔", "hand", "", ""));
                case PieceTag.Elemental:
                    return (new Multiple_Language_String("元素", "hand", "", ""));
                case PieceTag.Knight:
                    return (new Multiple_Language_String("骑士", "hand", "", ""));
                case PieceTag.Ranger:
                    return (new Multiple_Language_String("射手", "hand", "", ""));
                case PieceTag.Mage:
                    return (new Multiple_Language_String("法师", "hand", "", ""));
                case PieceTag.Supp:
                    return (new Multiple_Language_String("辅助", "hand", "", ""));
                case PieceTag.Mech:
                    return (new Multiple_Language_String("机械", "hand", "", ""));
                case PieceTag.Maid:
                    return (new Multiple_Language_String("女仆", "hand", "", ""));
                case PieceTag.Commander:
                    return (new Multiple_Language_String("指挥官", "hand", "", ""));
                // Reached by any PieceTag value without a case, including integers cast to the
                // enum; the result is a label of four empty strings rather than null.
                default:
                    return (new Multiple_Language_String("", "", "", ""));
            }
        }
        /// <summary>
        /// Comparator labels include Highest and Lowest, which GetFunc refuses to turn into
        /// predicates, so such a Comparator can still be shown as text even though it cannot be
        /// evaluated on two values.
        /// </summary>
        public static Multiple_Language_String Str(Comparator s)
        {
            switch (s)
            {
                case Comparator.Higher:
                    return (new Multiple_Language_String("高于", "higher", "", ""));
                case Comparator.Lower:
                    return (new Multiple_Language_String("低于", "lower", "", ""));
                case Comparator.Equal:
                    return (new Multiple_Language_String("等于", "equal", "", ""));
                case Comparator.Higher_Equal:
                    return (new Multiple_Language_String("不低于", "higher or Equal", "", ""));
                case Comparator.Lower_Equal:
                    return (new Multiple_Language_String("不高于", "lower or Equal", "", ""));
                case Comparator.Highest:
                    return (new Multiple_Language_String("最高", "highest", "", ""));
                case Comparator.Lowest:
                    return (new Multiple_Language_String("最低", "lowest", "", ""));
                default:
                    return (new Multiple_Language_String("", "", "", ""));
            }
        }
        /// <summary>
        /// Labels the Storage values; the M-prefixed and E-prefixed members each cover hand, deck
        /// and graveyard, and Spawn has its own entry.
        /// </summary>
        public static Multiple_Language_String Str(Storage s)
        {
            switch (s)
            {
                case Storage.MHand:
                    return (new Multiple_Language_String("我方手牌", "higher", "", ""));
                case Storage.MDeck:
                    return (new Multiple_Language_String("我方牌库", "higher", "", ""));
                case Storage.MGraveyard:
                    return (new Multiple_Language_String("我方墓地", "higher", "", ""));
                case Storage.EHand:
                    return (new Multiple_Language_String("敌方手牌", "higher", "", ""));
                case Storage.EDeck:
                    return (new Multiple_Language_String("敌方牌库", "higher", "", ""));
                case Storage.EGraveyard:
                    return (new Multiple_Language_String("敌方墓地", "higher", "", ""));
                case Storage.Spawn:
                    return (new Multiple_Language_String("生成", "higher", "", ""));
                default:
                    return (new Multiple_Language_String("", "", "", ""));
            }
        }
        /// <summary>
        /// Only the first string of each label is filled here, so the other three slots stay empty
        /// for every Effect_Range.
        /// </summary>
        public static Multiple_Language_String Str(Effect_Range s)
        {
            switch (s)
            {
                case Effect_Range.near:
                    return (new Multiple_Language_String("周围", "", "", ""));
                case Effect_Range.attack_range:
                    return (new Multiple_Language_String("攻击范围内", "", "", ""));
                case Effect_Range.whole_map:
                    return (new Multiple_Language_String("战场上", "", "", ""));
                default:
                    return (new Multiple_Language_String("", "", "", ""));
            }
        }
        /// <summary>
        /// Select_Type.self is matched by its lowercase member name; its label, like the others
        /// here, fills only the first slot.
        /// </summary>
        public static Multiple_Language_String Str(Select_Type s)
        {
            switch (s)
            {
                case Select_Type.Selected:
                    return (new Multiple_Language_String("指定一名", "", "", ""));
                case Select_Type.Random:
                    return (new Multiple_Language_String("随机选择一名", "", "", ""));
                case Select_Type.All:
                    return (new Multiple_Language_String("选择所有", "", "", ""));
                case Select_Type.self:
                    return (new Multiple_Language_String("选择自己", "", "", ""));
                default:
                    return (new Multiple_Language_String("", "", "", ""));
            }
        }
        /// <summary>
        /// DamageType.none gets its own non-empty label, distinct from the all-empty default used
        /// for unlisted values.
        /// </summary>
        public static Multiple_Language_String Str(DamageType s)
        {
            switch (s)
            {
                case DamageType.physic:
                    return (new Multiple_Language_String("物理", "", "", ""));
                case DamageType.magic:
                    return (new Multiple_Language_String("魔法", "", "", ""));
                case DamageType.none:
                    return (new Multiple_Language_String("无属性", "", "", ""));
                case DamageType.fire:
                    return (new Multiple_Language_String("火焰", "", "", ""));

                case DamageType.ice:
                    return (new Multiple_Language_String("冰冻", "", "", ""));

                case DamageType.Lightning:
                    return (new Multiple_Language_String("雷电", "", "", ""));

                case DamageType.holy:
                    return (new Multiple_Language_String("神圣", "", "", ""));

                case DamageType.dark:
                    return (new Multiple_Language_String("黑暗", "", "", ""));

                default:
                    return (new Multiple_Language_String("", "", "", ""));


            }
        }

        /// <summary>
        /// Returns a new lambda per call that tests x against y; for example,
        /// QComparer(Int_Comparator.More_Equal) gives (x, y) =&gt; x &gt;= y, so calling it with
        /// (3, 3) yields true and with (2, 3) yields false.
        /// </summary>
        public static Func<int, int, bool> QComparer(Int_Comparator choice)
        {

            switch (choice)
            {

                case Int_Comparator.More:
                    return ((x, y) => x > y);

                case Int_Comparator.Less:
                    return ((x, y) => x < y);

                case Int_Comparator.Equal:
                    return ((x, y) => x == y);

                case Int_Comparator.More_Equal:
                    return ((x, y) => x >= y);

                case Int_Comparator.Less_Equal:
                    return ((x, y) => x <= y);

                case Int_Comparator.Different:
                    return ((x, y) => x != y);

                // None accepts every pair, so a caller can keep invoking the predicate when no
                // comparison is wanted.
                case Int_Comparator.None:
                    return ((x, y) => true);
            }
            // Any Int_Comparator outside the listed cases ends here, so callers get null and must
            // check it before invoking the result.
            return null;

        }
        /// <summary>
        /// Comparator counterpart of QComparer for the five two-value relations:
        /// GetFunc(Comparator.Lower)(2, 5) is true because 2 &lt; 5. Unlike QComparer it has no
        /// not-equal or always-true case.
        /// </summary>
        public static Func<int, int, bool> GetFunc(Comparator comp)
        {
            switch (comp)
            {
                case Comparator.Higher:
                    return (x, y) => x > y;
                case Comparator.Lower:
                    return (x, y) => x < y;

                case Comparator.Equal:
                    return (x, y) => x == y;

                case Comparator.Higher_Equal:
                    return (x, y) => x >= y;

                case Comparator.Lower_Equal:
                    return (x, y) => x <= y;

                // Highest and Lowest have no two-value predicate here and throw an Exception, as
                // does any unlisted value below, so callers must handle them before calling
                // GetFunc.
                case Comparator.Highest:
                    throw new Exception("wrong");

                case Comparator.Lowest:
                    throw new Exception("wrong");

                default:
                    throw new Exception("wrong");

            }
        }
    }
}

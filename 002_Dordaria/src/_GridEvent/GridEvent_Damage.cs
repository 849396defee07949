/*
 * Delivers damage to one piece and converts damage-type bit masks into lists. RealExcute skips a
 * victim that is null or off the grid. Otherwise it runs the before listeners and, if still
 * successful, calls Victim.BeHurt with the event's fields before the after listeners.
 * Mask_To_DamageType is a standalone static helper.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Debug = UnityEngine.Debug;
using UnityEngine;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次伤害的传送</summary>
    public class GridEvent_Damage : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Damage instance = new GridEvent_Damage();
        /// <summary>伤害类型们</summary>
		public List<DamageType> Damage_Types=new List<DamageType>();
        /// <summary>是否播放受击动画</summary>
		public bool hurtanim = true;
        public Piece Victim;
        public IDamageSource source;
        public int Damage;
        public int AddDamage;
        public bool Miss;
        /// <summary>在伤害传送后的回调</summary>
        public event Action<GridEvent_Damage> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            string s = "null";
            if (Damage_Types != null)
            {
                s = "[";
                foreach (DamageType D in Damage_Types)
                {
                    s += D.ToString() + "\n";
                }
                s += "]";
            }
            return "Victim=" + (Victim != null ? "{" + Victim + "}" : "null") + "\nsource=" + (source != null ? "{" + source + "}" : "null") + "\nDamageTypeString=" + s + "\nDamage=" + Damage + "\nAddDamage=" + AddDamage + "\nMiss=" + Miss + "\nhurtanim=" + hurtanim + "\n";
        }
        /// <summary>传送伤害</summary>
        protected override void RealExcute()
        {
            // Returning here also skips Callback, so subscribers hear nothing about damage aimed
            // at a missing or off-grid piece.
            if (Victim == null || Victim.Current_Postion != CardState.Grid) return;
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道
            if (successful)
            {
                Victim.BeHurt(Damage, AddDamage, Miss, source, Damage_Types, hurtanim);
                TriggerAfter();
            }
            if (Callback != null) Callback(this);
        }
        /// <summary>转化Damage_Types int值至伤害类型列表</summary>
        public static List<DamageType> Mask_To_DamageType(int n)
        {
            // The binary string is read from its last character, so index i tests bit i. For n = 5
            // the string is "101", giving DamageType 0 and DamageType 2, and n = 0 gives an empty
            // list. Only bits 0 to 7 are checked, so n = -1, whose string is 32 ones, yields all
            // eight types.
            string s = System.Convert.ToString(n, 2);//将目标值Mask转为2进制的字符串
            List<DamageType> L = new List<DamageType>();
            for (int i = 0; i < 8; i++)
            {
                if (s.Length <= i) break;
                if (s[s.Length - 1 - i] == '1')
                {
                    L.Add((DamageType)i);
                }
            }
            return L;
        }
    }
}

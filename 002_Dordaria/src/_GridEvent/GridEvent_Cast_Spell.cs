/*
 * Executes a spell played by side 0 or 1 against a selected grid object. After the before
 * listeners, a cast that is still successful updates the "cast_spell" statistic only when Side
 * equals Grid.Current.Side. It then passes this whole event to TheSpell.Excute, so the spell can
 * read target and Side, and fires the after listeners.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria.Core._Spell;
using Dordaria.Core._Skill;
using Debug = UnityEngine.Debug;
namespace Dordaria._GridEvent
{
    /// <summary>表示玩家使用法术的一次传送</summary>
    public class GridEvent_Cast_Spell : GridEvent 
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Cast_Spell instance = new GridEvent_Cast_Spell();
        /// <summary>玩家使用的法术</summary>
        public Spell TheSpell;
        /// <summary>法术目标</summary>
        public _Selector.ISelectableGridObject target;
        /// <summary>玩家是0还是1</summary>
        public int Side;
        /// <summary>在法术执行后的回调</summary>
        public event Action<GridEvent_Cast_Spell> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "TheSpell=" + (TheSpell != null ? "{" + TheSpell + "}" : "null") + "\ntarget=" + (target != null ? "{" + target + "}" : "null") + "\nSide=" + Side + "\n";
        }
        /// <summary>执行法术</summary>
        protected override void RealExcute()
        {
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道      
            if (successful)
            {
                // Casts by the other side still execute and notify listeners; they are just not
                // counted in the statistic.
                if (Grid.Current.Side == Side)
                {
                    Grid_Statistic.Update("cast_spell", 1);
                }
                TheSpell.Excute(this);
                TriggerAfter();
            }
            // Callback receives the event even when successful was false, so handlers cannot
            // assume the spell ran.
            if (Callback != null) Callback(this);
        }
    }
}//Namespace

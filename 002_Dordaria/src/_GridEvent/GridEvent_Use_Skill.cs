/*
 * Executes a skill used by a player. The skill's usage counters go up first, then the before
 * listeners run. If the event is still successful, a use by the current side updates the
 * "uses_kill" statistic, TheSkill.Excute receives this event, and the after listeners fire;
 * Callback always comes last.
 */
using System;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Skill;
using Debug=UnityEngine.Debug;
using Dordaria.Core._Ability;
namespace Dordaria._GridEvent
{
    /// <summary>表示玩家使用技能的一次传送</summary>
    public class GridEvent_Use_Skill : GridEvent 
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Use_Skill instance = new GridEvent_Use_Skill();
        public Skill TheSkill;
        public int Side;
        public _Selector.ISelectableGridObject target;
        /// <summary>在技能执行后的回调</summary>
        public event Action<GridEvent_Use_Skill> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "TheSkill=" + (TheSkill != null ? "{" + TheSkill + "}" : "null") +"\ntarget="+ ((target != null ? "{" + target + "}" : "null"))+ "\nSide=" + Side + "\n";
        }
        /// <summary>执行技能</summary>
        protected override void RealExcute()
        {
            // The counters rise before TriggerBefore, so a use that ends with successful false
            // still counts toward the per-turn and per-game totals.
            TheSkill.Already_use_per_turn += 1;
            TheSkill.Already_use_per_game += 1;
            
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道      
            if (successful)
            {
                // Uses by the side other than Grid.Current.Side still execute but are not counted
                // in the statistic.
                if (Grid.Current.Side == Side)
                {
                    Grid_Statistic.Update("uses_kill", 1);
                }
                TheSkill.Excute(this);
                TriggerAfter();
            }
            if (Callback != null) Callback(this);
        }
    }///玩家对棋子使用技能( invoke unit's skill)
}//Namespace

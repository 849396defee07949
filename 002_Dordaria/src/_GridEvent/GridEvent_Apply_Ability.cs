/*
 * Runs one ability's effect as a grid event, with Lbefore and Lafter listeners around the call to
 * TheAbility.Excute, which receives Parameter_event as the triggering event. Before the effect,
 * battle-cry and last-word abilities are counted in Grid_Statistic. Callback fires at the end with
 * this event whether or not it was successful.
 */
using System;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Debug=UnityEngine.Debug;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次能力执行的传送，比如invocation能力在传送时便会引发</summary>
    public class GridEvent_Apply_Ability : GridEvent 
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Apply_Ability instance = new GridEvent_Apply_Ability();
        public Ability TheAbility;
        public GridEvent Parameter_event;
        public List<object> AddtionnalParameter;
        /// <summary>在能力执行后的回调</summary>
        public event Action<GridEvent_Apply_Ability> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString() { return "TheSkill=" + (TheAbility != null ? "{" + TheAbility + "}" : "null") + "\nParameter_event=" + (Parameter_event != null ? "{" + Parameter_event + "}" : "null")+"\n"; }
        protected override void RealExcute()
        {            
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道      
            if (successful)
            {
                // The flags are tested in order, so an ability marked both as battle cry and last
                // word bumps only "battle_cry". One that is neither updates no statistic but still
                // executes.
                if (TheAbility.IsBattleCry)
                {
                    Grid_Statistic.Update("battle_cry", 1);
                }
                else if (TheAbility.IsLastWord)
                {
                    Grid_Statistic.Update("last_word", 1);
                }
                TheAbility.Excute(Parameter_event);
                TriggerAfter();
            }
            if (Callback != null) Callback(this);
        }
    }
}//Namespace

/*
 * Heals one piece as a grid event. A target no longer on the grid ends the event immediately.
 * Otherwise the before listeners run, Target.BeHealed receives Value and source if the event is
 * still successful, and the after listeners follow.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Debug=UnityEngine.Debug;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次治疗的执行</summary>
    public class GridEvent_Heal : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Heal instance = new GridEvent_Heal();
        public Piece Target;
        public IHealSource source;
        public int Value;
        /// <summary>在治疗执行后的回调</summary>
        public event Action<GridEvent_Heal> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {      
            return "Target=" + (Target != null ? "{" + Target + "}" : "null") + "\nsource=" + (source != null ? "{" + source + "}" : "null") +"\nValue="+Value+ "\n";
        }
        /// <summary>执行治疗</summary>
        protected override void RealExcute()
        {
            // This return also skips Callback. There is no null check as in the damage event, so
            // Target must be set before execution.
            if (Target.Current_Postion != CardState.Grid) return;
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道                
            if (successful)
            {
                Target.BeHealed(Value, source);              
                TriggerAfter();
            }
            // Fires for successful and unsuccessful heals alike.
            if (Callback != null) Callback(this);
        }
    }
}//Namespace

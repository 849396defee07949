/*
 * Handles a piece's death on the grid. If the victim is still on the grid, the before listeners
 * run. When still successful, a kill is counted if the victim's side differs from
 * Grid.Current.Side, and Victim.Death receives LastWord. Victim.LastWord is then invoked LastWord
 * times with this event, followed by the after listeners and Callback.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Debug = UnityEngine.Debug;
using Dordaria.Core;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次死亡后处理的传送</summary>
    public class GridEvent_Death : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Death instance = new GridEvent_Death();
        public Piece Victim;
        public IDamageSource source;
        /// <summary>
        /// The default of 1 runs the victim's last words once; 0 skips them and 2 runs them twice.
        /// </summary>
        public int LastWord = 1;
        /// <summary>在死亡后处理后的回调</summary>
        public event Action<GridEvent_Death> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "Victim=" + (Victim != null ? "{" + Victim + "}" : "null") + "\nsource=" + (source != null ? "{" + source + "}" : "null") + "\nLastWord=" + LastWord + "\n";
        }
        protected override void RealExcute()
        {
            // A victim already off the grid ends the event with no listeners and no Callback.
            // Victim must not be null here.
            if (Victim.Current_Postion != CardState.Grid) return;
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道               
            if (successful)
            {     
                if (Victim.Side != Grid.Current.Side)
                {
                    Grid_Statistic.Update("kill", 1);
                }
                Victim.Death(LastWord);
                for(int i = 0; i < LastWord; i++)
                {
                    Victim.LastWord(this);
                }
                TriggerAfter();
            }
            if (Callback != null) Callback(this);          
        }
    }
}

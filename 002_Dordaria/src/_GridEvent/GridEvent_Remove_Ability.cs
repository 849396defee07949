/*
 * Removes one ability from a piece as a grid event. The before listeners run, and
 * ThePiece.Abilitylist.Remove is called with TheAbility only if the event is still successful. The
 * after listeners follow, and finally Callback, which fires even when the removal was skipped.
 */
using System;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Debug=UnityEngine.Debug;

namespace Dordaria._GridEvent
{
    /// <summary>表示一次能力的移除</summary>
    public class GridEvent_Remove_Ability : GridEvent 
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Remove_Ability instance = new GridEvent_Remove_Ability();
        public Ability TheAbility;
        /// <summary>
        /// Both fields must be set by the caller. RealExcute does not check that TheAbility belongs
        /// to ThePiece or that the piece is on the grid.
        /// </summary>
        public Piece ThePiece;
        /// <summary>在移除完成后的回调</summary>
        public event Action<GridEvent_Remove_Ability> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? "{" + ThePiece + "}" : "null") + "\nTheAbility=" + (TheAbility != null ? "{" + TheAbility + "}" : "null")+"\n";
        }
        protected override void RealExcute()
        {
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道  
            if (successful)
            {
                ThePiece.Abilitylist.Remove(TheAbility);
                TriggerAfter();
            }
            if (Callback != null) Callback(this);
        }
    }
}

/*
 * Models a basic attack from one piece on a list of defenders. RealExcute drops defenders no
 * longer on the grid, then runs the before listeners. If the attack is still successful and not
 * missed, it builds one GridEvent_Damage per remaining defender and enqueues each on
 * GridEventManager.instance. The after listeners depend only on missed, while Callback fires for
 * hits and misses alike.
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
    /// <summary>表示一次棋子之间的普通攻击</summary>
    public class GridEvent_Attack : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Attack instance = new GridEvent_Attack();
        /// <summary>普通攻击的发动者</summary>
        public Piece Attacker;
        /// <summary>普通攻击的目标们</summary>
        public List<Piece> defender;
        /// <summary>造成的直接伤害的数值</summary>
        public int Damage;
        /// <summary>追加伤害的数值</summary>
        public int AddDamage;
        /// <summary>伤害是否被闪避</summary>
        public bool missed;
        /// <summary>在普通攻击执行后的回调</summary>
        public event Action<GridEvent_Attack> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            string s = "null";
            if (defender != null)
            {
                s = "[";
                foreach(Piece P in defender)
                {
                    s += (P!=null ?"{"+P+"}" : "{null}")+"\n";
                }
                s += "]";
            }
            return "Attacker=" + (Attacker != null ? "{" + Attacker + "}" : "null") + "\ndefender=" + s + "\nDamage=" + Damage + "\nAddDamage=" + AddDamage + "\nmissed=" + missed + "\n";
        }
        /// <summary>执行普通攻击</summary>
        protected override void RealExcute()
        {
            // An attacker that has left the grid ends the event at once: no listeners, no damage
            // events and no Callback.
            if (Attacker.Current_Postion != CardState.Grid) return;
            // RemoveAll edits the caller's defender list in place, so afterwards it holds only
            // pieces still on the grid. An empty list still passes through the listeners but
            // enqueues nothing.
            defender.RemoveAll(p => p.Current_Postion != CardState.Grid);
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道               
            if (successful && !missed)//发生了攻击 并且没有miss
            {
                foreach (Piece p in defender)
                {
                    GridEvent_Damage g = new GridEvent_Damage();
                    g.Victim = p;
                    g.source = Attacker;
                    g.AddDamage = AddDamage;
                    g.Damage = Damage;
                    // The damage types come from the attacker's Damage_type, not from a field of
                    // this event.
                    g.Damage_Types = Attacker.Damage_type;
                    GridEventManager.instance.EnQueueEvent(g);
                }
            }
            // This checks missed alone, so an attack that ended unsuccessful but was not missed
            // still fires the after listeners.
            if (!missed) TriggerAfter();
            if (Callback != null) Callback(this);
        }
    }///普通攻击
}//Namespace

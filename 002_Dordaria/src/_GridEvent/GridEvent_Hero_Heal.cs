/*
 * Heals a hero as a grid event with no position check. The before listeners run, and
 * TheHero.PlusHp receives hp and maxhp only if the event is still successful. The after listeners
 * follow, and Callback always fires last.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Debug=UnityEngine.Debug;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次对玩家的治疗</summary>
    public class GridEvent_Hero_Heal : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Hero_Heal instance = new GridEvent_Hero_Heal();
        public Hero TheHero;
        public int hp;
        public int maxhp;
        /// <summary>
        /// Not passed to PlusHp; it is visible only to listeners, Callback and ToString.
        /// </summary>
        public IHealSource source;
        /// <summary>在治疗传送后的回调</summary>
        public event Action<GridEvent_Hero_Heal> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "TheHero=" + (TheHero != null ? "{" + TheHero + "}" : "null") + "\nsource=" + (source != null ? "{" + source + "}" : "null") +"\nhp="+hp + "\nmaxhp=" + maxhp + "\n";
        }
        /// <summary>传送治疗</summary>
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                TheHero.PlusHp(hp,maxhp);
                TriggerAfter();
            }
            // Also runs when successful was false, so handlers must not assume the hero was
            // healed.
            if (Callback != null) Callback(this);
        }
    }
}

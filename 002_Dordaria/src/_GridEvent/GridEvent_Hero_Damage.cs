/*
 * Applies damage to a hero as a grid event, with no position or null check. The before listeners
 * always run. If the event stays successful, TheHero.MoinsHp receives damage and maxdamage and the
 * after listeners follow; Callback fires in every case.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Debug=UnityEngine.Debug;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次对玩家的伤害</summary>
    public class GridEvent_Hero_Damage : GridEvent
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Hero_Damage instance = new GridEvent_Hero_Damage();
        public Hero TheHero;
        public int damage;
        public int maxdamage;
        public IDamageSource source;
        /// <summary>
        /// Stored and printed by ToString but not read by RealExcute, so it only matters to
        /// whatever reads this event.
        /// </summary>
        public bool Damage_By_Rule;
        /// <summary>在伤害传送后的回调</summary>
        public event Action<GridEvent_Hero_Damage> Callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "TheHero=" + (TheHero != null ? "{" + TheHero + "}" : "null") + "\nsource=" + (source != null ? "{" + source + "}" : "null") + "\ndamage=" + damage + "\nmaxdamage=" + maxdamage + "\nDamage_By_Rule=" + Damage_By_Rule + "\n";
        }
        /// <summary>传送伤害</summary>
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                // source is not passed to MoinsHp, so only listeners, Callback and ToString see
                // what dealt the damage.
                TheHero.MoinsHp(damage, maxdamage);
                TriggerAfter();
            }
            if (Callback != null) Callback(this);
        }
    }
}

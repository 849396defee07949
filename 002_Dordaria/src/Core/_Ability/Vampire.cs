/*
 * Heals the owning piece after its damage hits a target that is still alive. AfterEvent watches
 * every GridEvent_Damage once Register hooks it, and queues a GridEvent_Apply_Ability that carries
 * the damage event. When that event is applied, Excute checks the conditions again and queues a
 * heal.
 */
using System;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Vampire : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                var b = e as GridEvent_Damage;
                // Only damage whose source equals this piece counts.
                if (b.source.Equals(Me))
                {
                    if (b.Victim.Current_HP > 0)
                    {
                        // The hit counts only if Damage or AddDamage is positive.
                        if (b.Damage > 0 || b.AddDamage > 0) // 有效伤害
                        {
                            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                            GridEventManager y = GridEventManager.instance;
                            GridEvent_Heal _e = new GridEvent_Heal();
                            _e.Target = Me;
                            // The heal uses only Damage, so a hit with Damage 0 and AddDamage 2
                            // passes the check above but queues a heal of 0.
                            _e.Value = b.Damage;
                            _e.source = this;
                            y.EnQueueEvent(_e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each damage event and only announces and queues the ability; the heal itself
        /// is built in Excute.
        /// </summary>
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                var b = e as GridEvent_Damage;
                if (b.source.Equals(Me))
                {
                    if (b.Victim.Current_HP > 0)
                    {
                        if (b.Damage > 0 || b.AddDamage > 0) // 有效伤害
                        {
                            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")发动<" + AbilityName + ">");
                            GridEventManager y = GridEventManager.instance;
                            y.EnQueueEvent(new GridEvent_Apply_Ability() {TheAbility = this, Parameter_event = e});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Register and Disregister must be paired so this ability stops receiving damage events
        /// once it leaves play.
        /// </summary>
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }
    }
}

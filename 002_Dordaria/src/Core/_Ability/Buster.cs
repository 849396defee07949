/*
 * Adds parameterX extra damage to damage dealt by the owning piece when the victim has both more
 * attack and more HP than it. It hooks Damage's before-stage, and the bonus is applied at once
 * instead of being queued, so it lands on the same damage event.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Buster : Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Damage)
            {
                _GridEvent.GridEvent_Damage et = (_GridEvent.GridEvent_Damage)e;
                et.AddDamage += parameterX;

            }
        }

        public override void BeforeEvent(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Damage)
            {
                _GridEvent.GridEvent_Damage et = (_GridEvent.GridEvent_Damage)e;
                // Only damage whose source is Me counts.
                if (et.source.Equals(Me))
                {
                    // Both stats must be strictly higher: a victim with 5/6 against Me with 4/5
                    // qualifies, but 5/5 against 4/5 does not.
                    if (et.Victim.Current_Attack > Me.Current_Attack && et.Victim.Current_HP > Me.Current_HP)
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "<" + AbilityName + "> 被触发");
                        _GridEvent.GridEvent_Apply_Ability ee = new _GridEvent.GridEvent_Apply_Ability();
                        ee.TheAbility = this;
                        ee.Parameter_event = et;
                        // Run directly instead of being enqueued, so that AddDamage changes before
                        // the damage resolves.
                        ee.Excute();
                    }
                }
            }
        }
        public override void Register()
        {
            _GridEvent.GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            _GridEvent.GridEvent_Damage.instance.DisregisterBefore(this);
        }

    }
}

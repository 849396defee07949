/*
 * Turns damage from this piece into sleep. Register hooks BeforeEvent onto damage events. When a
 * damage event whose source is this piece has a nonzero Damage or AddDamage, BeforeEvent
 * immediately runs an Apply_Ability that carries that event. Excute then clamps both values to at
 * most zero and queues the Sleeping ability for the victim, unless the victim already has it. In
 * that case the damage goes through unchanged.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Night_Mare : Ability
    {

        public Night_Mare()
        {
        }

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {
            // Excute expects a GridEvent_Damage here.
            var de =e as GridEvent_Damage;
            if (de.source.Equals(Me))
            {
                // Zero-damage hits neither put the victim to sleep nor get logged.
                if ((de.Damage != 0 || de.AddDamage != 0))
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> ");
                    if (!de.Victim.Abilitylist.Exist<Sleeping>())
                    {          
                        // Positive damage becomes 0 while negative values are kept, e.g. Damage 3
                        // becomes 0 and -2 stays -2.
                        de.Damage = System.Math.Min(0, de.Damage);
                        de.AddDamage = System.Math.Min(0, de.AddDamage);
                        Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(
                            new Dordaria._GridEvent.GridEvent_Add_Ability<Sleeping>()
                            {
                                ThePiece = de.Victim,
                                source = this
                            }
                        );
                    }
                }
            }
        }

        public override void BeforeEvent(Dordaria._GridEvent.GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                var de = e as GridEvent_Damage;
                if (de.source.Equals(Me))
                {
                    if ((de.Damage != 0 || de.AddDamage != 0))
                    {
                        print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")发动<" + AbilityName + ">");
                        // Run right away so that the damage values are changed before the damage
                        // event itself resolves.
                        new GridEvent_Apply_Ability
                        {
                            TheAbility = this,
                            Parameter_event = de
                        }.Excute();
                    }
                }
            }
        }

        public override void Register()
        {
            Dordaria._GridEvent.GridEvent_Damage.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            Dordaria._GridEvent.GridEvent_Damage.instance.DisregisterBefore(this);
        }
    }
}

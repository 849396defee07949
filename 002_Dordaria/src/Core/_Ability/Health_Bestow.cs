/*
 * Health_Bestow grants HP to a random ally after its own piece attacks. AfterEvent, hooked by
 * Register on GridEvent_Attack, queues an apply event whenever Me is the attacker. When that apply
 * runs, Excute picks one ally group from the whole map and queues a Buff_HPUP of parameterX on
 * that group's first cell. Both methods check the attacker, so another piece's attack never
 * triggers it.
 */
using Dordaria._GridEvent;
using UnityEngine;
using System.Collections.Generic;

//活力赐予:此格攻击成功后，赐予我方另一个随机眷属X点生命值

namespace Dordaria.Core._Ability
{
    public class Health_Bestow:Ability
    {
        public Health_Bestow() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Attack)
            {
                GridEvent_Attack _e = e as GridEvent_Attack;
                if (_e.Attacker == Me)
                {
                    CustomPrint.Q.print(Me.Piecename+"("+Me.X+","+Me.Y+")结算<"+AbilityName+">");

                    // wholemap means distance plays no part in which ally can be chosen.
                    var result = Me.SelectAllys(Attacktypes.wholemap, false);
                    // If no ally is found, no buff is queued.
                    if ((result as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>).Count == 0) { return; }
                    // Example: Next() returning 10 with 4 groups selects group 10 % 4 = 2, then
                    // that group's first cell.
                    Piece target = Grid.Current[(result as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>)[Rand.Current.Next()
                        % (result as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>).Count][0]];

                    GridEventManager manager = GridEventManager.instance;
                    GridEvent_Add_Ability<Buff_HPUP> event_ = new GridEvent_Add_Ability<Buff_HPUP>();
                    event_.ThePiece = target;
                    event_.parameterX = parameterX;
                    event_.source = this;
                    manager.EnQueueEvent(event_);
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Attack)
            {
                GridEvent_Attack _e = e as GridEvent_Attack;
                if (_e.Attacker == Me)
                {
                    CustomPrint.Q.print(Me.Piecename+"("+Me.X+","+Me.Y+")<" + AbilityName + ">被触发");
                    GridEventManager manager=GridEventManager.instance;
                    GridEvent_Apply_Ability ability=new GridEvent_Apply_Ability();
                    ability.TheAbility = this;
                    ability.Parameter_event = _e;
                    // The apply is queued rather than run in place, unlike Guard, so the bonus
                    // resolves after the attack event.
                    manager.EnQueueEvent(ability);
                }
            }
        }

        public override void Register()
        {
            GridEvent_Attack.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Attack.instance.DisregisterAfter(this);
        }
    }
}

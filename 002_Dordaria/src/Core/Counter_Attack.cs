/*
 * Counter_Attack strikes back after its owner is attacked. Register subscribes it to the after
 * phase of GridEvent_Attack. When the owner is among the defenders and the attacker is within the
 * owner's range, AfterEvent queues a GridEvent_Apply_Ability naming this ability and the attack.
 * Excute repeats that test and then calls Me.TryAttack on the attacker.
 */
using UnityEngine;
using System;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Counter_Attack : Ability {
            // 对象被攻击后再攻击
            public Counter_Attack() {
                
            }

            public override void Excute(GridEvent e) {
                if (e is GridEvent_Attack) {
                    GridEvent_Attack ae = (GridEvent_Attack)e;
                    // The test is repeated because the apply event was queued, and other events
                    // may have changed positions or defenders before this runs.
                    if (ae.defender.Contains(Me) && Me.IsInMyRange(ae.Attacker)) {//begin__________________________test only
                        Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');//begin__________________________test only
                        // step 3, 执行反击效果
                        Me.TryAttack(ae.Attacker);
                        

                    }
                }
            }

            public override void AfterEvent(GridEvent e) {
                if (e is GridEvent_Attack) {
                    GridEvent_Attack ae = (GridEvent_Attack)e;
                    if (ae.defender.Contains(Me) && Me.IsInMyRange(ae.Attacker)) {//begin__________________________test only
                        Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")<" + AbilityName + ">被触发");//begin__________________________test only
                        GridEventManager gem =  GridEventManager.instance;
                        // This is queued rather than run directly, so the counter-attack comes
                        // after the attack and whatever is already waiting in the manager's queue.
                        gem.EnQueueEvent(new GridEvent_Apply_Ability() {
                            TheAbility = this,
                            Parameter_event = ae
                        });
                    }
                }
            }

			public override void Register() {
				GridEvent_Attack.instance.RegisterAfter(this);
			}

            public override void Disregister() {
                GridEvent_Attack.instance.DisregisterAfter(this);
            }
				
		}
				
	}
}

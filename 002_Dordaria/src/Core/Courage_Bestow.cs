/*
 * Courage_Bestow grants a random ally an attack buff each time its owner attacks. Register hooks
 * the after phase of GridEvent_Attack. AfterEvent queues a GridEvent_Apply_Ability when the owner
 * is the attacker. Excute picks one ally anywhere on the map and queues a
 * GridEvent_Add_Ability<Buff_AttackUP> with parameterX as the bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Courage_Bestow : Ability {
			/* parameterX, 目标获得的攻击加成*/
            public Courage_Bestow() {
                
            }

            public override void Excute(GridEvent e) {
                if (e is GridEvent_Attack) {
                    GridEvent_Attack ae = e as GridEvent_Attack;
                    if (ae.Attacker == Me) {
                        Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');
                        // Each entry of the result is a list of coordinates, and its first element
                        // is used as the ally's cell when the piece is looked up on Grid.Current.
                        List<List<IntPair>> Li_allys = Me.SelectAllys(Attacktypes.wholemap);
                        // With no allies, nothing is buffed and no event is queued.
                        if(Li_allys.Count == 0) {
                            return ;
                        }
                        // The random index is Next() modulo the ally count. For example, with 3
                        // allies and a roll of 7, 7 % 3 = 1, so the second ally is chosen.
                        Piece TheOne = Grid.Current[Li_allys[Rand.Current.Next() % Li_allys.Count][0]];
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>() {
                            ThePiece = TheOne,
                            parameterX = parameterX,
                            source = this,
                        });
                    }
                }
            }

            public override void AfterEvent(GridEvent e) {
                if (e is GridEvent_Attack) {
                    GridEvent_Attack ae = e as GridEvent_Attack;
                    if (ae.Attacker == Me) {//begin__________________________test only
                        Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")<" + AbilityName + ">被触发");//begin__________________________test only
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability() {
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

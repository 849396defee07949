/*
 * Critical gives its owner's attacks a chance to deal parameterX extra damage. Register hooks the
 * before phase of GridEvent_Attack. BeforeEvent runs a GridEvent_Apply_Ability straight away when
 * the owner is the attacker. Excute rolls Next99 and adds the bonus to the attack's AddDamage on
 * success.
 */
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;

		using _GridEvent;

		public class Critical : Ability, IGridEventListener {
			/* parameterX, 增加的攻击力 */
			/* parameterY, 摇骰子最大的取值 */
			public Critical() {
                
            }
    
            public override void Excute(GridEvent e) {
				if (e is GridEvent_Attack) {
					GridEvent_Attack ae = e as GridEvent_Attack;
					if(ae.Attacker == Me) {// begin__________________________test only
						int rand_num = Rand.Current.Next99();
						// Only a roll strictly below ParameterY succeeds. With ParameterY at 30, a
						// roll of 29 adds the bonus and a roll of 30 does not.
						if(rand_num < ParameterY) {
							Q.print("摇点为" + rand_num + '<' + AbilityName + ">发动成功");//begin__________________________test only
							ae.AddDamage += parameterX;
						}
						else {
							Q.print("摇点为" + rand_num + '<' + AbilityName + ">发动失败");//begin__________________________test only
						}
					}
				}
            }

			public override void BeforeEvent(GridEvent e) {
                if (e is GridEvent_Attack) {
                    GridEvent_Attack ae = e as GridEvent_Attack;
                    if (ae.Attacker == Me) {
                        Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")<" + AbilityName + ">被触发");//begin__________________________test only
                        GridEvent_Apply_Ability ga = new GridEvent_Apply_Ability();
                        ga.TheAbility = this;
                        ga.Parameter_event = ae;
                        // The apply event runs at once instead of being queued, so the extra
                        // damage is already on the attack before it resolves.
                        ga.Excute();
                    }
                }
			}

			public override void Register() {
				GridEvent_Attack.instance.RegisterBefore(this);
			}

            public override void Disregister() {
				GridEvent_Attack.instance.DisregisterBefore(this);
            }


		}
				
	}
}

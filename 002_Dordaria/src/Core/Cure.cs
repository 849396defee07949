/*
 * Cure heals random wounded allies when a GridEvent_Recover is handled while the owner is on the
 * grid. It makes parameterX picks across the whole map. Each pick queues a GridEvent_Heal of 99999
 * on one ally below its maximum HP.
 */
using UnityEngine;
using System.Collections.Generic;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Cure : Ability {
			// 医疗兵的回复
			/*	parameterX: 说回复的次数	*/
            public Cure() {
                
            }

            public override void Excute(GridEvent e) {
                if (e is GridEvent_Recover && Me.Current_Postion == CardState.Grid) {//band__________________________test only
                    for(int i = 0; i < parameterX; ++ i) {
                        List<List<IntPair>> Li_allys = Me.SelectAllys(Attacktypes.wholemap);
                        // 选择的对象有可能是已满体力的
                        Li_allys.RemoveAll(x=>  Grid.Current[x[0]].Current_HP >= Grid.Current[x[0]].Current_Max_Hp);
                        if(Li_allys.Count == 0) {
                            // When no wounded ally is left, the return ends all the remaining
                            // passes, not just this one.
                            return ;
                        }
                        int random_select = Rand.Current.Next();
                        // The index is the random value modulo the count. For example, with 4
                        // candidates and a roll of 10, index 2 is chosen.
                        List<IntPair> the_lucky_one = Li_allys[(int)random_select % Li_allys.Count];
                        Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');
                        Piece TheOne = Grid.Current[(the_lucky_one)[0]];
                        (GridEventManager.instance).EnQueueEvent(new GridEvent_Heal() {
                            source = this,
                            Target = TheOne,
                            Value = 99999
                        });
                    }
                }
            }
              
		}
				
	}
}

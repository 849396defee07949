/*
 * An ability whose Excute and Register overrides both return at once, so it applies no effect and
 * subscribes to no grid event.
 */
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Cost_Ajust : Ability {
            public Cost_Ajust() {
                
            }

            public override void Excute(GridEvent e) {
                return;
            }

            public override void Register() {
                return;
            }

		}
				
	}
}

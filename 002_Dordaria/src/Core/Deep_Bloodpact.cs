/*
 * Deep_Bloodpact costs its own side's hero HP. When a GridEvent_Focus names the owner, it queues a
 * GridEvent_Hero_Damage of parameterX against the hero that Grid.Current returns for the owner's
 * side.
 */
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Deep_Bloodpact : Ability {
			/* parameterX, 获得的伤害量 */
            public Deep_Bloodpact() {
                
            }

            public override void Excute( GridEvent e) {
                // 当事件集中管理器中是集中攻击的事件时
                if (e is GridEvent_Focus) {
                    GridEvent_Focus gf = e as GridEvent_Focus;
                    if (gf.ThePiece == Me) {
                        CustomPrint.Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + "> ");
                        GridEvent_Hero_Damage ge = new GridEvent_Hero_Damage();
                        // The lookup result is cast to Hero, so the damage always targets the
                        // owner's side.
                        ge.TheHero = (Hero) Grid.Current.GetHero_By_Side(Me.Side);
                        ge.damage = parameterX;
                        ge.source = this;
                        GridEventManager.instance.EnQueueEvent(ge);
                    }
                }
            }

        }
	}
}

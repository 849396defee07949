/*
 * Death_touche follows up its owner's damage with a kill. Register hooks the after phase of
 * GridEvent_Damage. AfterEvent queues a GridEvent_Apply_Ability when the owner dealt the damage
 * and the victim still has HP above zero. Excute then queues a GridEvent_Death for that victim.
 */
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;
        using _GridEvent;

		public class Death_touche : Ability {
			// Death touche
            public Death_touche() {
				
            }

            public override void Excute(GridEvent e) {
                // 当被这个技能影响后发生的事件
                if (e is GridEvent_Damage) {
                    GridEvent_Damage de = (GridEvent_Damage)e;
                    // Excute checks only the source. It does not look at the victim's HP again
                    // when the queued apply event runs.
                    if (de.source is Piece && (Piece)de.source == Me) {
                        CustomPrint.Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');//begin__________________________test only
                        // 致命一击多了个GridEvents::GridEvent_Death的效果，而不是如Reinforce一般……
                        (GridEventManager.instance).EnQueueEvent(new GridEvent_Death() {
                            Victim = de.Victim,
                            source = this
                        });
                    }
                }
            }

            public override void AfterEvent(GridEvent e) {
                if (e is GridEvent_Damage) {
                    GridEvent_Damage de = (GridEvent_Damage)e;
                    // The HP test limits this to victims that survived the hit. A victim the
                    // damage already brought to zero HP or below gets no extra death event from
                    // here.
                    if (de.source is Piece && (Piece)de.source == Me && de.Victim.Current_HP > 0) {
                        CustomPrint.Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")<" + AbilityName + ">被触发");//begin__________________________test only
                        GridEvent_Apply_Ability gev = new GridEvent_Apply_Ability();
                        gev.TheAbility = this;
                        gev.Parameter_event = de;
                        (GridEventManager.instance).EnQueueEvent(gev);
                    }
                }
            }

			public override void Register() {
                GridEvent_Damage.instance.RegisterAfter(this);
			}

            public override void Disregister() {
                GridEvent_Damage.instance.DisregisterAfter(this);
            }
		}
				
	}
}

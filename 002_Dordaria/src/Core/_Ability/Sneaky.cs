/*
 * Removes this ability from its piece after the piece attacks. AfterEvent is hooked into the
 * attack's after-phase and queues a GridEvent_Apply_Ability. When that runs, Excute queues a
 * GridEvent_Remove_Ability for this ability, so the removal happens two queued steps after the
 * attack.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sneaky : Ability
    {
        public Sneaky() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Attack)
            {
	            GridEvent_Attack Ga = e as GridEvent_Attack;
	            // Attacks made by other pieces are ignored.
	            if (Ga.Attacker == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    GridEventManager Gm = GridEventManager.instance;
                    GridEvent_Remove_Ability Gra = new GridEvent_Remove_Ability();
                    Gra.TheAbility = this;
                    Gra.ThePiece = Me;
                    // Excute only queues the removal, so the ability stays on the piece until that
                    // event runs.
                    Gm.EnQueueEvent(Gra);
                }
            }   
        }
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Attack)
            {
	            GridEvent_Attack Ga = e as GridEvent_Attack;
	            if (Ga.Attacker == Me)
                {
		            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
		            GridEventManager Gm = GridEventManager.instance;
		            GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
		            Gp.TheAbility = this;
		            Gp.Parameter_event = e;
		            Gm.EnQueueEvent(Gp);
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

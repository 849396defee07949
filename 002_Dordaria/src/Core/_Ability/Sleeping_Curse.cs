/*
 * Kills this piece at a recover event if it has not attacked, by queuing a GridEvent_Death with
 * this ability as source. Excute does not inspect the recover event beyond its type.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sleeping_Curse : Ability
    {
        public Sleeping_Curse() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover)
            {
                if (!Me.Attacked)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    GridEventManager Gm = GridEventManager.instance;
                    GridEvent_Death Gd = new GridEvent_Death();
                    Gd.Victim = Me;
                    Gd.source = this;
                    Gm.EnQueueEvent(Gd);
                }
            }
        }

    }

}

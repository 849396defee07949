/*
 * When its owner dies, queues a GridEvent_Transfer_Storage from the owner side's deck to that
 * side's hand. The event sets no count, so how much moves is decided by that event.
 */
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Legacy : Ability
    {

        public override void Excute(GridEvent e)
        {

            if (e is GridEvent_Death)
            {

                GridEvent_Death ev = (GridEvent_Death)e;
                // Deaths of other pieces are ignored.
                if (ev.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> ");
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Transfer_Storage()
                    {
                        Depart = Grid.Current.GetDeck_By_Side(Me.Side),
                        Destination = Grid.Current.GetHand_By_Side(Me.Side)
                    });
                    
                }
            }
        }

    }
}

/*
 * Gift acts on its own piece's entry and queues parameterX separate card transfers from its side's
 * deck to its side's hand.
 */
using Dordaria._GridEvent;
using UnityEngine;

//馈赠：登场时可以额外抽X张牌

namespace Dordaria.Core._Ability
{
    public class Gift : Ability
    {
        public Gift() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid _e = (GridEvent_Piece_Enter_Grid)e;

                if (_e.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename+"("+Me.X+","+Me.Y+")结算<" +AbilityName + " >");

                    // One event is queued per card. With parameterX 3, three transfers are queued;
                    // with zero or less, none are.
                    for (int i = 0; i < parameterX; i++)
                    { 
                        GridEventManager manager = GridEventManager.instance;
                        GridEvent_Transfer_Storage event_ = new GridEvent_Transfer_Storage();
                        // Deck and hand are looked up by Me.Side on every pass, so both always
                        // belong to this piece's side.
                        event_.Depart = Grid.Current.GetDeck_By_Side(Me.Side);
                        event_.Destination = Grid.Current.GetHand_By_Side(Me.Side);
                        manager.EnQueueEvent(event_);
                    }

                }
            }
        }
    }
}

/*
 * When the owning piece itself enters the grid, this ability discards one random card from its
 * side's hand into that side's graveyard. Excute only acts on Piece_Enter_Grid events whose piece
 * is Me. It then queues a Transfer_Storage event instead of moving the card directly.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Absorb : Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = e as _GridEvent.GridEvent_Piece_Enter_Grid;
                if (et.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">，丢弃了" + ParameterX + "张牌");
                    Hand hand = Grid.Current.GetHand_By_Side(Me.Side); //获取k手牌
                    // An empty hand has nothing to discard, and the modulo below would divide by
                    // zero.
                    if (hand.All_Card.Count == 0)
                    {
                        return;
                    }
                    // Random index from 0 to Count-1: for example, Next()=17 with 5 cards picks
                    // index 2. The true flag is passed to Get_Card as it stands.
                    Card card = hand.Get_Card(Rand.Current.Next() % hand.All_Card.Count, true);
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Transfer_Storage et2 = new _GridEvent.GridEvent_Transfer_Storage();
                    et2.TheCard = card;
                    et2.Depart = hand;
                    // The destination is the graveyard of Me's own side, the same side whose hand
                    // lost the card.
                    et2.Destination = Grid.Current.GetGraveyard_By_Side(Me.Side);
                    m.EnQueueEvent(et2);
                }
            }
        }
    }



}

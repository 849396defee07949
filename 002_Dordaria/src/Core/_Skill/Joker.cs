/*
 * Replaces Me's hand: it queues a move of every hand card to the graveyard, then queues as many
 * deck-to-hand draws as cards were discarded.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Core.ShortCut;

namespace Dordaria.Core._Skill
{
    public class Joker:Skill
    {
        public override void Excute(GridEvent e)
        {
            if(e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if(E.TheSkill == this)
                {
                    Q.print("玩家" + E.Side + "施放<" + Skill_Name_Depend_On_Language + ">");
                    Hand hand = Grid.Current[Storage.MHand, Me.Side] as Hand;
                    Graveyard graveyard = Grid.Current[Storage.MGraveyard, Me.Side] as Graveyard;
                    Deck deck = Grid.Current[Storage.MDeck, Me.Side] as Deck;

                    // The loop walks a copy of hand.All_Card, not the live collection that the
                    // queued transfers move cards out of.
                    var cards = new List<Card>(hand.All_Card);
                    // With 3 cards in hand, 3 discards are queued first and then 3 draws, so the
                    // discards sit ahead of the draws in the queue; an empty hand queues nothing.
                    int count = cards.Count;
                    foreach (var item in cards)
                    {
                        GridEventManager manager = GridEventManager.instance;
                        var a = new GridEvent_Transfer_Storage();
                        a.Depart = hand;
                        a.Destination = graveyard;
                        a.TheCard = item;
                        manager.EnQueueEvent(a);
                    }
                    for (int i = 0; i < count; i++)
                    {
                        GridEventManager manager = GridEventManager.instance;
                        var a = new GridEvent_Transfer_Storage();
                        a.Depart = deck;
                        a.Destination = hand;
                        manager.EnQueueEvent(a);
                    }
                }
            }
        }
    }
}

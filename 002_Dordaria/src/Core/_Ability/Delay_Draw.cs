/*
 * Counts down ticks of a configurable timing and, when the count reaches zero, moves the first
 * matching card from its side's deck to that side's hand. AfterEvent queues an apply event
 * whenever the timing matches. Excute then decrements ParameterY and queues the transfer. After
 * that it either restarts the countdown from ParameterX or queues removal of this ability.
 * Register and Disregister hook and unhook the same timing.
 */
using System;
using System.Collections.Generic;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core._Tile;
using Dordaria.Other.Multiple_Language_Support;
using UnityEngine;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
	[System.Serializable]
    public class Delay_Draw : Ability
    {
        /// <summary>
        /// The timing that counts as one tick. Register, Disregister and AfterEvent all read it, so
        /// hooking and matching stay in step.
        /// </summary>
        [SerializeField] private Trigger_Timing timing;
        [SerializeField] private bool no_cost;
        [SerializeField] private bool hasCondition;
        [SerializeField] private Card.Card_Judgement judgement;
        [SerializeField] private bool repeat;

        public Delay_Draw() { }

        public override void Register()
        {
            QuickRegister(timing);
        }

        public override void Disregister()
        {
            QuickDisegister(timing);
        }

        public override void Excute(GridEvent e)
        {
            // Example: with ParameterY 2, repeat set and ParameterX 3, the draw happens on the
            // second tick, and the next draw needs three more ticks.
            ParameterY -= 1;
            if (ParameterY == 0)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                List<Card> l = null;
                if (hasCondition)
                {
                    // With hasCondition set, only deck cards that judgement matches against this
                    // piece are candidates.
                    l = Grid.Current.GetDeck_By_Side(Me.Side)[(c) => { return judgement.Match(c, Me); }];
                }
                else
                {
                    l = Grid.Current.GetDeck_By_Side(Me.Side).All_Card;
                }

                // An empty list ends the call here, before any draw is queued and before the reset
                // or removal below.
                if (l.Count == 0)
                {
                    return;
                }

                // Always takes the first card of the list, not a random one.
                GridEvent_Transfer_Storage g = new GridEvent_Transfer_Storage { Depart = Grid.Current.GetDeck_By_Side(Me.Side), Destination = Grid.Current.GetHand_By_Side(Me.Side), TheCard = l[0] };
                if (no_cost)
                {
                    // Adds a callback to the transfer event that sets the moved card's Cost to 0.
                    g.Callback += (GridEvent_Transfer_Storage t) => { t.TheCard.Cost = 0; };
                }
                GridEventManager.instance.EnQueueEvent(g);

                if (repeat)
                {
                    ParameterY = ParameterX;
                }
                else
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability { TheAbility = this, ThePiece = Me });
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e.GoodTimeing(timing, Me))
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e });
            }
        }
    }
}

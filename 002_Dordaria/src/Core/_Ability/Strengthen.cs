/*
 * Gives its owner attack and health buffs or debuffs when the owner card enters or leaves a chosen
 * storage. Register subscribes to the after phase of the enter- or exit-storage event picked by
 * timing. AfterEvent filters for this card and the configured storage and queues an apply event,
 * and Excute runs the same filter again before queuing the buff events. StorageEquals maps the
 * Storage value to a hand, deck or graveyard on the owner's side or on the other side.
 */
using System;
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Core.ShortCut;

namespace Dordaria.Core._Ability
{
    //强化
    public class Strengthen : Ability
    {
        //触发时机，放入或离开
        [SerializeField]
        private Storage_Trigger_Timing timing;
        //指定位置
        [SerializeField]
        private Storage storage;

        public Strengthen()
        {

        }

        public enum Storage_Trigger_Timing
        {
            Enter, Exit
        }

        //增删Buff
        public override void Excute(GridEvent e)
        {
            // If the event type does not fit timing, card and from stay null and the owner check
            // below stops the method.
            Card card = null;
            ICard_Storage from = null;
            switch (timing)
            {
                case Storage_Trigger_Timing.Enter:

                    if (e is GridEvent_Enter_Storage)
                    {
                        card = (e as GridEvent_Enter_Storage).TheCard;
                        from = (e as GridEvent_Enter_Storage).TheStorage;
                    }
                    break;
                case Storage_Trigger_Timing.Exit:
                    if (e is GridEvent_Exit_Storage)
                    {
                        card = (e as GridEvent_Exit_Storage).TheCard;
                        from = (e as GridEvent_Exit_Storage).TheStorage;
                    }
                    break;
            }

            if (Me != card)
            {
                return;
            }

            if (!StorageEquals(storage, from))
            {
                return;
            }

            // The sign of each parameter picks the buff type and its size is passed on. For
            // example, X = 2 and Y = -1 queue Buff_AttackUP with 2 and Buff_HPDOWN with 1. A zero
            // parameter queues nothing for that stat.
            if (ParameterX > 0)
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>()
                {
                    ThePiece = Me,
                    source = this,
                    parameterX = parameterX
                });
            }

            if (ParameterX < 0)
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackDOWN>()
                {
                    ThePiece = Me,
                    source = this,
                    parameterX = -parameterX
                });
            }
            if (ParameterY > 0)
            {
                // The health buffs also carry their amount in parameterX.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPUP>()
                {
                    ThePiece = Me,
                    source = this,
                    parameterX = parameterY
                });
            }
            if (ParameterY < 0)
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPDOWN>()
                {
                    ThePiece = Me,
                    source = this,
                    parameterX = -parameterY
                });
            }
        }

        //对应状态
        public override void AfterEvent(GridEvent e)
        {
            Card card = null;
            ICard_Storage from = null;
            switch (timing)
            {
                case Storage_Trigger_Timing.Enter:
                    if (e is GridEvent_Enter_Storage)
                    {
                        card = (e as GridEvent_Enter_Storage).TheCard;
                        from = (e as GridEvent_Enter_Storage).TheStorage;
                    }
                    break;
                case Storage_Trigger_Timing.Exit:
                    if (e is GridEvent_Exit_Storage)
                    {
                        card = (e as GridEvent_Exit_Storage).TheCard;
                        from = (e as GridEvent_Exit_Storage).TheStorage;
                    }
                    break;
            }

            // Same filter as Excute, so the apply event is only queued for this card moving in or
            // out of the configured storage.
            if (Me != card)
            {
                return;
            }

            if (!StorageEquals(storage, from))
            {
                return;
            }

            GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
            {
                TheAbility = this,
                Parameter_event = e
            });

        }

        private bool StorageEquals(Storage e, ICard_Storage i)
        {
            // A null storage never matches.
            if (i == null)
            {
                return false;
            }

            // Exact type comparison: a subclass of Hand, Deck or Graveyard falls through to the
            // final false branch.
            Type AiType = i.GetType();
            if (AiType == typeof(Hand))
            {
                Hand hand = i as Hand;
                // A card moving into its own side's hand matches MHand, and one moving into the
                // opponent's hand matches EHand. MDeck against a hand returns false.
                if (e == Storage.MHand)
                {
                    if (hand.Side == Me.Side)
                    {
                        return true;
                    }
                }
                else if (e == Storage.EHand)
                {
                    if (hand.Side != Me.Side)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (AiType == typeof(Deck))
            {
                Deck deck = i as Deck;
                if (e == Storage.MDeck)
                {
                    if (deck.Side == Me.Side)
                    {
                        return true;
                    }
                }
                else if (e == Storage.EDeck)
                {
                    if (deck.Side != Me.Side)
                    {
                        return true;
                    }
                }
                return false;
            }
            else if (AiType == typeof(Graveyard))
            {
                Graveyard gra = i as Graveyard;
                if (e == Storage.MGraveyard)
                {
                    if (gra.Side == Me.Side)
                    {
                        return true;
                    }
                }
                else if (e == Storage.EGraveyard)
                {
                    if (gra.Side != Me.Side)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        public override void Register()
        {
            // Only one of the two storage events is subscribed, matching timing.
            switch (timing)
            {
                case Storage_Trigger_Timing.Enter:
                    GridEvent_Enter_Storage.instance.RegisterAfter(this);
                    break;
                case Storage_Trigger_Timing.Exit:
                    GridEvent_Exit_Storage.instance.RegisterAfter(this);
                    break;
            }
        }
        public override void Disregister()
        {
            switch (timing)
            {
                case Storage_Trigger_Timing.Enter:
                    GridEvent_Enter_Storage.instance.DisregisterAfter(this);
                    break;
                case Storage_Trigger_Timing.Exit:
                    GridEvent_Exit_Storage.instance.DisregisterAfter(this);
                    break;
            }
        }
    }
}

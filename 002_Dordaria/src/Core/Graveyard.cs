/*
 * Holds one side's discarded cards in a list and reports each change in their count. Adding a card
 * marks it as in the graveyard, points its storage here, refills a piece's HP, queues an animation
 * that hides and parks it, raises an enter-storage grid event, then reports old and new counts.
 * Taking or removing a card raises an exit event and reports again.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria;
using UnityEngine;
using Dordaria.Animation;
using System.Linq;
using System;

namespace Dordaria.Core {
    public class Graveyard : MonoBehaviour, ICard_Storage {
        private int side;
        List<Card> card_list = new List<Card>();
        IntPair inpair_ID = new IntPair(-1, -1);

        // ~~~~~~~~~~~~~ Event ~~~~~~~~~~~~~~

        public event System.Action<int, int> Current_Number_Listener;

        // ~~~~~~~~~~~~ Get Function ~~~~~~~~~~~~~

        public int Current_Number {
            get {
                return card_list.Count;
            }
        }

        public int Side {
            get {
                return side;
            }

            set {
                side = value;
            }
        }

        /// <summary>
        /// Returns a new list of the matching cards, so editing that list leaves the graveyard
        /// unchanged.
        /// </summary>
        public List<Card> this[System.Predicate<Card> predicate] {
            get {
                return card_list.FindAll(predicate);
            }

        }

        // ~~~~~~~~~~~~~ Add, Get, Remove, Shuffle ~~~~~~~~~~~~~~~~~

        public Card Add_Card(Card card) {
            int lastNumber = Current_Number;
            card_list.Add(card);
            card.Current_Postion = CardState.Graveyard;
            card.Storage = this;
            if (card is Piece) {
                ((Piece)card).Reset_HP_To_Full();
            }
            Animation.UIAnimation.Performance.Adds(PAdd_Card(card));
            new _GridEvent.GridEvent_Enter_Storage() {
                TheCard = card,
                TheStorage = this
            }.Excute();
            // lastNumber is read before the add, so a graveyard holding 3 cards reports (3, 4).
            if (Current_Number_Listener != null) {
                Current_Number_Listener(lastNumber, Current_Number);
            }
            return card;
        }

        IEnumerator PAdd_Card(Card card) {
            card.Visible = false;
            card.transform.SetParent(this.transform);
            card.transform.localPosition = new Vector3(0, 0);
            // Clears the Performing flag before yielding once, marking this animation step as
            // done.
            Animation.UIAnimation.Performance.Performing = false;
            yield return null;
        }

        public Card Get_Card(int index = 0, bool peek = false) { // 從前面拿;
            // Negative indexes count from the end: with 5 cards, -1 becomes 4, while -6 becomes -1
            // and returns null.
            if (index < 0) {
                index = card_list.Count + index;
            }
            if (index < 0 || index >= card_list.Count) {
                return null;
            }
            Card result = card_list[index];
            // With peek true the card stays, and no exit event or count report fires.
            if (!peek) Remove(result);
            return result;
        }

        public void Remove(Card card) {
            int lastNumber = Current_Number;
            // If the card was not in the list, the count stays the same, yet the exit event and
            // listener still fire with equal numbers.
            card_list.Remove(card);
            card.Storage = null;
            new _GridEvent.GridEvent_Exit_Storage() {
                TheCard = card,
                TheStorage = this
            }.Excute();
            if (Current_Number_Listener != null) {
                Current_Number_Listener(lastNumber, Current_Number);
            }
        }

        public void Shuffle() {
        }

        public List<Card> All_Card {
            get {
                // Returns the list itself, so changes made through it skip the events and the
                // count listener.
                return card_list;
            }
        }

        public IntPair Inpair_ID {

            get {
                return inpair_ID;
            }
        }
    }

}

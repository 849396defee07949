/*
 * Keeps one side's cards in an ordered list. It fills the list from card id strings by loading
 * prefabs, and hands cards out by index. Each Add_Card and Remove updates the card's Storage link,
 * fires a grid event for entering or leaving storage, and reports the old and new counts to
 * Current_Number_Listener. ChargePiece has to be run as a coroutine: it loads one card per frame,
 * and it shuffles at the end when GlobalConstants.shuffle is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core
{
   
    public class Deck : MonoBehaviour , ICard_Storage
    {
        /// <summary>
        /// Order matters here: Get_Card with no arguments takes index 0, and Add_Card appends at
        /// the end.
        /// </summary>
        List<Card> card_list = new List<Card>();
        IntPair inpair_ID = new IntPair(-2, -2);
        int side = 0;



        public IEnumerator ChargePiece(List<string> pieces)
        {
            List<string> list = pieces;
            // The list and pieces are the same object, so RemoveAll removes empty strings and ids
            // that start with neither 'p' nor 's' from the caller's own list.
            Predicate<string> match = (x) =>
            {
                if (x.Length == 0) return true;
                return x[0] != 'p' && x[0] != 's';
            };
            list.RemoveAll(match);
            int i = 0;
            while (i < list.Count)
            {
                // Each card first waits for the end of a frame, so a 30-id list takes at least 30
                // frames.
                yield return new WaitForEndOfFrame();
                char _cardtype = list[i][0];
                string _cardname = GlobalConstants.CardIdToCardName[(list[i])];
                string path = string.Empty;
                if (_cardtype == 'p')
                    path = "piece_prefab";
                if (_cardtype == 's')
                    path = "spell_prefab";
                if (_cardtype == 'n')
                    break;
                Card card = null;
                AssetBundleLoader.Current.LoadAssetAsync<Card>(path, _cardname, true, (_card) =>
                {
                    card = Instantiate(_card);
                });
                // The card stays null until the load callback has instantiated it, so this holds
                // the loop on the current id.
                yield return new WaitUntil(() => { return card != null; });
                // Side and Init are applied before Add_Card, which fires the enter-storage event.
                card.Side = Side;
                card.Init();
                Add_Card(card); i++;
            }

            if (GlobalConstants.shuffle)
                Shuffle();
            
        }



        public int Side { get { return side; } set { side = value; } }

        public Card Add_Card(Card card)
        {
            // The listener gets the count before and after the change. Adding to 3 cards reports
            // (3, 4).
            int _insertBefore = Current_Number;
            card_list.Add(card);
            card.Current_Postion = CardState.Deck;
            card.Storage = this;

            card.Visible = false;


            card.transform.SetParent(transform);
            card.transform.localPosition = new Vector3(-10, -10);

            GridEvent_Enter_Storage gridevent = new GridEvent_Enter_Storage();
            gridevent.TheCard = card;
            gridevent.TheStorage = this;

            gridevent.Excute();
            if (Current_Number_Listener != null)
            {
                Current_Number_Listener.Invoke(_insertBefore, Current_Number);
            }

            return card;
        }

        public Card Get_Card(int index = 0, bool peek = false)
        {
            // A negative index counts from the end. With 5 cards, -1 becomes 4 and -6 becomes -1,
            // which returns null.
            if (index < 0)
                index = card_list.Count + index;
            if (index < 0 || index >= card_list.Count)
                return null;
            Card card = card_list[index];
            if (peek == false)
                Remove(card);
            return card;
        }


        public event Action<int, int> Current_Number_Listener;

        public void Remove(Card card)
        {
            int _insertBefore = Current_Number;
            card_list.Remove(card);
            card.Storage = null;

            GridEvent_Exit_Storage gridevent = new GridEvent_Exit_Storage();
            gridevent.TheCard = card;
            gridevent.TheStorage = this;

            gridevent.Excute();
            if (Current_Number_Listener != null)
            {
                Current_Number_Listener.Invoke(_insertBefore, Current_Number);
            }
        }

        public int Current_Number { get { return card_list.Count; } }



        /// <summary>
        /// Shuffles the cards in place by swapping each card with a randomly chosen earlier or
        /// same position. The printed value also consumes one draw from Rand.Current.
        /// </summary>
        public void Shuffle()
        {
            CustomPrint.Q.print("洗牌" + Rand.Current.Next(),CustomPrint.Q.PrintType.Core);
            for (int i = card_list.Count - 1; i > 0; i--)
            {
                // j falls in 0..i. Together with the swap from the last index down, this is the
                // Fisher–Yates pattern.
                int j = Rand.Current.Next() % (i + 1);
                Card tmp = card_list[i];
                card_list[i] = card_list[j];
                card_list[j] = tmp;
            }

        }


        /// <summary>
        /// FindAll builds a new list of the matching cards, and the cards stay in the deck.
        /// </summary>
        public List<Card> this[Predicate<Card> predicate]
        {
            get { return card_list.FindAll(predicate); }
        }

        public IntPair Inpair_ID
        {
            get { return inpair_ID; }
        }

        /// <summary>
        /// This returns the live list, so changes made through it skip the grid events and
        /// Current_Number_Listener.
        /// </summary>
        public List<Card> All_Card
        {
            get { return card_list; }
        }

    }

}

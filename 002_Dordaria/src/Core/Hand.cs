/*
 * Keeps one player's hand of up to five cards, each parented under a slot child of this object
 * whose index matches its position in card_list. Cards enter through Drawpiece or Add_Card and
 * leave through Get_Card or Remove. Both paths fire a grid storage event and report the old and
 * new counts to Current_Number_Listener. Removal queues a slot layout animation and a discard
 * animation on Performance, and each clears Performance.Performing when it finishes. A separate
 * looping coroutine, started by StartShowUsable, switches usable highlights on and off while
 * Showing_Usable is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Skill;
using UnityEngine;
using UnityEngine.UI;
using Dordaria._GridEvent;

namespace Dordaria.Core
{
    public class Hand : MonoBehaviour, ICard_Storage
    {
        [SerializeField] private Deck deck;

        private int side;

        /// <summary>
        /// Cap on cards held. Add_Card parents each card by slot index, so this object needs at
        /// least this many children.
        /// </summary>
        private int max_piece = 5;

        [SerializeField] private List<Animation.UIAnimation.Case> cases;

        private List<Card> card_list = new List<Card>();

        private IntPair inpair_ID = new IntPair(-3, -3);

        /// <summary>
        /// Pulls the next card from Deck and passes it to Add_Card. When the deck yields nothing it
        /// prints a message and returns null. A returned card may still be outside the hand if the
        /// hand was full.
        /// </summary>
        public Card Drawpiece()
        {
            var k = Deck.Get_Card();
            if (k != null)
            {
                Add_Card(k);
            }
            else
            {
                CustomPrint.Q.print("卡组内无剩余卡牌",CustomPrint.Q.PrintType._活动显示于场内默认打卡);
            }
            return k;
        }

        public Card Add_Card(Card card)
        {
            // Count before the change, passed with the new count to the listener. When the hand is
            // full the list is unchanged, so both values are equal.
            var num = Current_Number;

            if (Current_Number < max_piece)
            {
                // The slot index is the count before adding: with two cards held, the new card
                // goes under child 2 and becomes card_list[2].
                card.transform.SetParent(transform.GetChild(Current_Number).transform);
                card.Current_Postion = CardState.Hand;
                card.Storage = this;
                card_list.Add(card);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = Vector3.one;
                card.DrawAnimation();
            }
            else
            {
                card.Hand_Full_Animation();
                CustomPrint.Q.print("玩家"+side+" 手牌已满" , CustomPrint.Q.PrintType._活动显示于场内默认打卡);
            }
            new GridEvent_Enter_Storage()
            {
                TheCard = card,
                TheStorage = this,
            }.Excute();

            Current_Number_Listener?.Invoke(num, Current_Number);

            return card;
        }

        public List<Card> Usable_Card => All_Card.FindAll(x => x.IsUsable);
        public List<Card> Unusable_Card => All_Card.FindAll(x => x.IsUsable == false);

        public void StartShowUsable()
        {
            StartCoroutine(PShowUsable());
        }

        public bool Showing_Usable { get; set; } = false;

        /// <summary>
        /// The outer loop waits until highlighting is requested and player actions are allowed. The
        /// inner loop refreshes every 0.1 seconds. Once Showing_Usable turns false, it hides all
        /// highlights and goes back to waiting.
        /// </summary>
        IEnumerator PShowUsable()
        {
            while (true)
            {
                yield return new WaitUntil(() => Showing_Usable && Performance.AllowPlayerAction);
                CustomPrint.Q.print("开始高亮可用手牌", CustomPrint.Q.PrintType._战斗信息显示于场内注释);
                while (true)
                {
                    foreach (var i in All_Card)
                    {
                        if (i.IsUsable)
                        {
                            i.ShowUsable();
                        }
                        else
                        {
                            i.HideUsable();
                        }
                    }

                    if (Showing_Usable == false)
                    {
                        foreach (var i in All_Card)
                        {
                            i.HideUsable();
                        }
                        CustomPrint.Q.print("停止高亮可用手牌", CustomPrint.Q.PrintType._战斗信息显示于场内注释);
                        break;
                    }
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        public void Sort_Hand_Animation()
        {
            // Snapshot of the list, so the queued animation lays out the cards as they are now
            // even if the hand changes before it runs.
            Performance.Adds(PSort_Hand_Animation(new List<Card>(card_list)));
        }

        IEnumerator PSort_Hand_Animation(List<Card> all_card)
        {
            for (int i = 0; i < all_card.Count; ++i)
            {
                // Card i moves under slot child i, then tweens back to that slot's origin over 0.3
                // seconds.
                all_card[i].transform.SetParent(transform.GetChild(i).transform);
                all_card[i].transform.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack).Play();
            }
            yield return null;
            Performance.Performing = false;
        }

        IEnumerator DiscardAnim(Card card)
        {
            // Fades every Graphic on the card to zero alpha while moving it up one unit from where
            // it is. On completion alpha is restored instantly, the card is hidden, and Performing
            // is cleared.
            DOTween.Sequence().AppendCallback(() =>
            {
                foreach (var i in card.transform.GetComponentsInChildren<Graphic>())
                {
                    i.CrossFadeAlpha(0, 0.5f, false);
                }
            }).Append(card.transform.DOMove(new Vector3(0, 1), 0.5f).SetRelative()).OnComplete(() =>
            {
                foreach (var i in card.transform.GetComponentsInChildren<Graphic>())
                {
                    i.CrossFadeAlpha(1, 0, false);
                }
                card.Visible = false;
                Performance.Performing = false;
            });
            yield return null;
        }


        public Card Get_Card(int index = 0, bool peek = false)
        {
            // An out-of-range index returns null. With peek set to true the card is returned
            // without being removed.
            if (index < 0 || index >= card_list.Count)
                return null;
            var k = card_list[index];
            if (peek == false)
            {
                Remove(k);
            }
            return k;
        }

        public void Remove(Card card)
        {
            // The card leaves the list first, so the queued layout sees only the remaining cards.
            // Then its storage and highlight are cleared and the discard animation is queued after
            // the layout. Last, the exit event and the count change are reported.
            int num = Current_Number;
            card_list.Remove(card);

            Sort_Hand_Animation();

            card.Storage = null;
            card.HideUsable();

            //动画
            Performance.Adds(DiscardAnim(card));

            new GridEvent_Exit_Storage()
            {
                TheCard = card,
                TheStorage = this,
            }.Excute();

            Current_Number_Listener?.Invoke(num, Current_Number);
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that modify it change the hand without any
        /// events.
        /// </summary>
        public List<Card> All_Card => card_list;



        /// <summary>
        /// Returns -1 when the card is not in the hand.
        /// </summary>
        public int GetIdx(Card p) => card_list.FindIndex(x => p == x);

        public void ResetPos()
        {
            foreach (var i in cases)
            {
                i.resetpos();
            }
        }

        /// <summary>
        /// Only re-lays out the cards in their current list order; the order itself is not changed.
        /// </summary>
        public void Shuffle()
        {
            Sort_Hand_Animation();
        }

        public event Action<int, int> Current_Number_Listener;
        public int Current_Number => card_list.Count;
        public List<Card> this[Predicate<Card> predicate] => card_list.FindAll(predicate);


        public IntPair Inpair_ID => inpair_ID;

        public Deck Deck { set => deck = value; get => deck; }

        public int Side { set => side = value; get => side; }
    }
}

/*
 * Drives one card slot in the deck creator. It loads its card prefab the first time the card is
 * needed and shows the quantity left. It tints itself according to how many copies remain and
 * whether the player owns the card. Pointer input arrives through DragOnCard while the pointer
 * moves and ClickOnCard when it is released. DragOnCard sorts each gesture into a hover, which
 * opens the info board after a second, a horizontal scroll of the parent list, or a vertical drag
 * that spawns a floating copy. On release, ClickOnCard selects the card, or adds it to or removes
 * it from the deck through the DeckCreatorVer1 owner, depending on where the copy was dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Dordaria.Core;
using Dordaria.Core._Spell;
using Dordaria.Core._Tile;
using Dordaria.Audio;
using Dordaria.Other;
using DG.Tweening;
using Dordaria._Selector;

namespace Dordaria.DeckCreator
{
    public class DeckCardRoot : MonoBehaviour
    {
        /// <summary>
        /// 此牌的对应卡牌ID，唯一标识符
        /// </summary>
        public string PkCard;

        /// <summary>
        /// Copies still available to add; the setter refreshes the label and tint.
        /// </summary>
        int quantity;

        /// <summary>
        /// Number of copies the player owns; zero selects the monochrome look.
        /// </summary>
        int own;

        [SerializeField]
        private Card card;

        DeckCreatorVer1 dc;

        [SerializeField]
        private RectTransform cage;

        [SerializeField]
        private TextMeshProUGUI tquantity;

        [SerializeField]
        private Camera cam;
        public RectTransform self;
        public bool IsInDeck;

        public ParticleSystem particle;

        /// <summary>
        /// Loaded makes ChargeCard run only once.
        /// </summary>
        bool moved = false, Loaded;

        /// <summary>
        /// Gesture state for the current press; ClickOnCard sets it back to Undefine on release.
        /// </summary>
        enum ActionState
        {
            Undefine,
            Scroll,
            Drag,
        }
        ActionState act = ActionState.Undefine;
        /// <summary>
        /// Vector2.zero is used as "not yet recorded" for both positions, and DragOnCard fills them
        /// in on the first move.
        /// </summary>
        Vector2 clickpos = Vector2.zero;
        Vector2 contentpos = Vector2.zero;
        /// <summary>
        /// The floating copy of the card shown while dragging; null when no drag is active.
        /// </summary>
        GameObject dragging;


        
        
        public DeckCreatorVer1 Dc { get => dc; set => dc = value; }
        public int Quantity
        {
            get => quantity;
            set {
                tquantity.text = value.ToString(); quantity = value;
                UpdateColor(); }
        }
        /// <summary>
        /// Cleared on every release but not read in this class.
        /// </summary>
        int cpt;
        void UpdateColor()
        {
            var g = transform.GetComponentsInChildren<Graphic>();

            // Out of copies but owned: graphics fade to 70% grey over 0.7 s using the normal
            // material.
            if (quantity <= 0 && own > 0)
            {
                foreach (var item in g)
                {
                    item.CrossFadeColor(new Color(0.7f, 0.7f, 0.7f), 0.7f, true, true);
                    item.material = GlobalConstants.NormalSprite;
                }
            }
            // Owned with copies left: graphics fade back to full white.
            if (quantity > 0 && own > 0)
            {
                foreach (var item in g)
                {
                    item.CrossFadeColor(new Color(1, 1, 1, 1), 0.7f, true, true);
                    item.material = GlobalConstants.NormalSprite;
                }
            }

            // Neither owned nor available: the monochrome material is applied. When quantity is
            // above 0 and own is 0, none of the cases match and nothing changes.
            if (quantity <= 0 && own <= 0)
            {
                foreach (var item in g) item.material = GlobalConstants.MonoColor;
            }
        }
        public Card Card
        {
            get
            {
                // Reading Card forces the prefab to load, so the returned card is instantiated and
                // initialised.
                ChargeCard();
                return card;
            }
            set => card = value;
        }
        public Camera Cam { get => cam; set => cam = value; }
        public int Own
        {
            get => own;
            set { own = value;
                UpdateColor(); }
        }
        public void ChargeCard()
        {
            if (Loaded) return;
            CustomPrint.Q.print("首次加载 " + PkCard, CustomPrint.Q.PrintType.CsharpOutput);

            // The first character of the ID picks the bundle: 'p' for pieces, 's' for spells; any
            // other prefix leaves the bundle name empty.
            char type = PkCard[0];
            string name = GlobalConstants.CardIdToCardName[PkCard];
            string prefabName = string.Empty;
            if (type == 'p')
                prefabName = "piece_prefab";
            if (type == 's')
                prefabName = "spell_prefab";

            card = AssetBundleLoader.Current.LoadAsset<Card>(prefabName, name, true);

            if(card==null)
            {
                // When the named prefab is missing, the ID becomes "n", a placeholder card is
                // loaded, and the owner is flagged to recheck the deck.
                this.PkCard = "n";
                card = AssetBundleLoader.Current.LoadAsset<Card>(prefabName, "__empty", true);
                dc.NeedCheck = true;
            }



            // Replaces the prefab reference with a live instance placed inside cage.
            card = Instantiate(card, cage);
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            card.Init();
            // The tint is refreshed after 0.1 s, so the new card's graphics are included when
            // UpdateColor collects child graphics.
            Invoke("UpdateColor", 0.1f);
            Loaded = true;
        }
        public void ClickOnCard(Card card)
        {
            // Runs the move logic once more, so the release position is taken into account before
            // the gesture is resolved.
            DragOnCard(card);
            // Cancels any pending info-board display, because the press has ended.
            CancelInvoke();
            invoking = false;
            cpt = 0;
            // While the info board is open, a release only resets the gesture.
            if (Other.Infoboard.showing)
            {
                act = ActionState.Undefine;
                return;
            }
            if (act == ActionState.Undefine)
            {
                // A press that neither scrolled nor dragged counts as a click and selects this
                // card.
                dc.SelectCard(this);
                clickpos = Vector2.zero;
                contentpos = Vector2.zero;
            }
            if (act == ActionState.Scroll)
            {
                act = ActionState.Undefine;
                clickpos = Vector2.zero;
                contentpos = Vector2.zero;
            }



            if (act == ActionState.Drag && dragging != null)
            {
                if (!IsInDeck)
                {
                    //将卡拖到卡栏上方，加入卡组化
                    var dragpos = Cam.WorldToScreenPoint(dragging.transform.position);
                    // Screen y runs upward from the bottom, so on a 1080-pixel-high screen a drop
                    // at y 200 gives about 0.19, which is below 0.3 and adds the card.
                    if (dragpos.y / Screen.height < 0.3f)
                        dc.AddToDeck(this);
                }
                if (IsInDeck)
                {
                    // A deck card dropped above 40% of the screen height is removed, so drops
                    // between 30% and 40% change nothing.
                    if ((Cam.WorldToScreenPoint(dragging.transform.position).y / Screen.height > 0.4f))
                    {
                        //将卡拖到卡栏下方，移出卡组化
                        dc.RemoveFromDeck(this);
                    }
                }
                //死亡销毁被拖曳的卡牌
                Destroy(dragging.gameObject);
                dragging = null;
                clickpos = Vector2.zero;
                contentpos = Vector2.zero;
                // The scroll views were turned off when the drag began, and are turned back on
                // here.
                var sr = FindObjectsOfType<ScrollRect>();
                foreach (var item in sr)
                {
                    item.enabled = true;
                }

            }
            act = ActionState.Undefine;
        }
        public void DragOnCard(Card card, PointerEventData eventData = null)
        {
            if (Other.Infoboard.showing)
            {
                return;
            }
            
            // The first move of a gesture records the pointer start and the parent's position as
            // references for scrolling.
            if (clickpos == Vector2.zero) clickpos = Cam.ScreenToWorldPoint(Input.mousePosition);
            if (contentpos == Vector2.zero) contentpos = transform.parent.position;
            Vector3 mousepos = Cam.ScreenToWorldPoint(Input.mousePosition);


            //短暂停顿后悬浮显示
            if (act == ActionState.Undefine&&!invoking) { Invoke("Infocpt", 1f); invoking = true; }


            //移动过大不再悬浮显示
            if (act == ActionState.Undefine && Mathf.Abs(mousepos.x - clickpos.x) > 0.5f)
            {
                act = ActionState.Scroll;
                CancelInvoke();
            }


            // Vertical movement starts a drag only when copies are left to add.
            if (act == ActionState.Undefine && Mathf.Abs(mousepos.y - clickpos.y) > 0.5f && quantity > 0)
            {
                act = ActionState.Drag;
                CancelInvoke();


                // The floating copy is a clone of cage placed under the scene root at scale 120,
                // so it is drawn apart from the scrolling list.
                dragging = Instantiate(cage.gameObject);
                dragging.transform.SetParent(transform.root);
                dragging.transform.localScale = Vector3.one * 120;
                // Every ScrollRect in the scene is disabled so the list does not scroll while the
                // card is dragged.
                var sr = FindObjectsOfType<ScrollRect>();
                foreach (var item in sr)
                {
                    item.enabled = false;
                }
            }

            if (act == ActionState.Drag && dragging != null)
            {
                // The copy follows the pointer, shifted 10 units along z from the converted screen
                // point.
                dragging.transform.position = mousepos + new Vector3(0, 0, 10);

            }
            if (act == ActionState.Scroll)
            {
                // Moves the list only horizontally, by the pointer's offset from where the gesture
                // started.
                transform.parent.position = contentpos + new Vector2(mousepos.x - clickpos.x, 0);


            }
        }
        /// <summary>
        /// True while a delayed Infocpt call is pending.
        /// </summary>
        bool invoking;
        void Infocpt()
        {
            StartCoroutine(Infoboard.Show(card));
        }

        public void BeSelected()
        {
            // Selection enlarges the card from its resting scale of 50 to 60 over 0.2 s and plays
            // the particle system together with its children.
            cage.transform.DOScale(new Vector3(60, 60, 60), 0.2f);
            particle.Play(true);
        }

        IEnumerator PBeSelected()
        {
            for (int i = 0; i < 5; i++)
            {
                cage.transform.localScale += new Vector3(2f, 2f, 2f);
                yield return new WaitForSecondsRealtime(0.02f);
            }
            cage.transform.localScale = new Vector3(60f, 60f, 60f);
        }
        public void BeUnSelected()
        {
            // Returns the card to scale 50 and stops the selection particles.
            cage.transform.DOScale(new Vector3(50, 50, 50), 0.2f);
            particle.Stop();
        }
        IEnumerator PBeUnSelected()
        {
            for (int i = 0; i < 5; i++)
            {
                cage.transform.localScale -= new Vector3(2f, 2f, 2f);
                yield return new WaitForSecondsRealtime(0.02f);
            }
            cage.transform.localScale = new Vector3(50f, 50f, 50f);
        }


    }
}

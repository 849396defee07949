/*
 * Abstract base for every card. It holds cost, rarity, tags, side, storage and board position, and
 * raises Cost_Listener whenever the cost changes. The pointer and drag handlers are empty virtual
 * hooks for subclasses. The aim and availability highlights and the usable particle effect are
 * loaded from the "standard" asset bundle on first use and parented to the card. IsUsable combines
 * the card's storage, the current Grid's mana and the targets a subclass reports. The nested
 * Card_Judgement decides whether a card passes a list of configured conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Dordaria._GridEvent;
using Dordaria._Selector;
using DG.Tweening;
using Dordaria.Other;
using Dordaria.Animation.DeckCreatorAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Other.Multiple_Language_Support;

namespace Dordaria.Core
{
    /// <summary>
    /// Subclasses supply the name, descriptions, target list, listener registration and Init. Init
    /// is also called every time Visible is set, so it has to tolerate repeated calls.
    /// </summary>
    [RequireComponent(typeof(Card_AnimationList))]
    [RequireComponent(typeof(Multiple_Language_Description))]
    public abstract class Card : MonoBehaviour,ISelectableGridObject,IMiniDescriptable,IDescriptable,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler,IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerClickHandler
    {
        //_____________________________general_fields______Star__________________________________//
        [SerializeField]
        [Header("Card字段")]
        [Tooltip("初始消耗")]
        [Range(0, 10, order = 1)]
        protected int cost;
        /// <summary>
        /// The Range attribute only limits editing in the Inspector; code can still assign any
        /// value through the fields.
        /// </summary>
        [SerializeField]
        [Tooltip("稀有度")]
        [Range(1, 4, order = 1)]
        protected int rarity;
        [SerializeField]
        [Tooltip("随从标签")]
        protected List<PieceTag> tags;
        [SerializeField]
        [Tooltip("是否可以被编入卡组")]
        protected bool can_add_to_deck=true;

        //_____________________________general_fields___________________________________________//

        IPieceSource createBy;
        Image attack_zone;
        Image available_zone;
        ParticleSystem usable_Effet;
        GameObject IMiniDescriptable.gameObject => gameObject;
        /// <summary>
        /// Compared with Grid.Current.Side to tell the local player's cards from the opponent's.
        /// </summary>
        int side;
        ICard_Storage storage;
        public static string ImageVersion = "f";
        /// <summary>
        /// Every card starts out counted as in the deck until something sets Current_Postion.
        /// </summary>
        CardState current_position = CardState.Deck;
        /// <summary>
        /// Receives the old cost first and the new cost second.
        /// </summary>
        public event Action<int, int> Cost_Listener;
        /// <summary>
        /// The setter fires the listener only on a real change. Going from 3 to 5 calls
        /// Cost_Listener(3, 5), while assigning 5 again does nothing. Overrides in subclasses can
        /// change this behavior.
        /// </summary>
        public virtual int Cost
        {
            get
            {
                return cost;
            }
            set
            {
                if (cost != value)
                {
                    var old = cost;
                    cost = value;
                    if (Cost_Listener != null)
                    {
                        Cost_Listener(old, value);
                    }
                }
            }
        }

        public virtual int Rarity
        {
            get
            {
                return rarity;
            }
        }

        public virtual int Side
        {
            get
            {
                return side;
            }
            set
            {
                side = value;
            }
        }


        public virtual ICard_Storage Storage
        {
            get
            {
                return storage;
            }
            set
            {
                storage = value;
            }
        }
        public abstract string CardName { get; }

        public List<PieceTag> Tags
        {
            get
            {
                return tags;
            }
            set
            {
                tags = value;
            }
        }
        public  abstract List<ISelectableGridObject> Get_Available_Target();
        public  abstract void Full_Img(Action<Sprite> callback);
        /// <summary>
        /// Maps each PieceTag to its Chinese source text and returns the localized Value of a new
        /// Multiple_Language_String. A tag without a case here, including any enum member added
        /// later, throws an Exception.
        /// </summary>
        public static string TagToString(PieceTag tag)
        {
            switch (tag)
            {
                case PieceTag.Unknown:
                    return (new Multiple_Language_String("未知")).Value;
                case PieceTag.Human:
                    return (new Multiple_Language_String("人类")).Value;
                case PieceTag.Doll:
                    return (new Multiple_Language_String("人偶")).Value;
                case PieceTag.Beast:
                    return (new Multiple_Language_String("兽族")).Value;
                case PieceTag.Giant:
                    return (new Multiple_Language_String("巨人")).Value;
                case PieceTag.Elf:
                    return (new Multiple_Language_String("精灵")).Value;
                case PieceTag.Fairy:
                    return (new Multiple_Language_String("妖精")).Value;
                case PieceTag.Undead:
                    return (new Multiple_Language_String("亡灵")).Value;
                case PieceTag.Aquarium:
                    return (new Multiple_Language_String("水族")).Value;
                case PieceTag.Dragon:
                    return (new Multiple_Language_String("龙")).Value;
                case PieceTag.Angel:
                    return (new Multiple_Language_String("天使")).Value;
                case PieceTag.Demon:
                    return (new Multiple_Language_String("恶魔")).Value;
                case PieceTag.Elemental:
                    return (new Multiple_Language_String("元素")).Value;
                case PieceTag.Knight:
                    return (new Multiple_Language_String("骑士")).Value;
                case PieceTag.Ranger:
                    return (new Multiple_Language_String("射手")).Value;
                case PieceTag.Mage:
                    return (new Multiple_Language_String("魔法师")).Value;
                case PieceTag.Supp:
                    return (new Multiple_Language_String("辅助")).Value;
                case PieceTag.Mech:
                    return (new Multiple_Language_String("机械")).Value;
                case PieceTag.Maid:
                    return (new Multiple_Language_String("女仆")).Value;
                case PieceTag.Commander:
                    return (new Multiple_Language_String("指挥官")).Value;
                case PieceTag.Spy:
                    return (new Multiple_Language_String("间谍")).Value;
                case PieceTag.Assassin:
                    return (new Multiple_Language_String("刺客")).Value;
                case PieceTag.Neutral:
                    return (new Multiple_Language_String("中立")).Value;
                default:
                    throw new Exception("少了tag");
            }
        }
        public abstract string Description { get; }
        public abstract string GetNaiveDescription { get; }
        public abstract string GetStory { get; }
        public abstract bool ContainsKeyWord(string keyword,int depth);
        public abstract string Name_Depend_On_Language { get; }
        public abstract void RegisterListener();
        public abstract void DisregisterListener();
        /// <summary>
        /// Sends the card straight to a graveyard: Grave when its Side equals the current Grid
        /// side, otherwise Egrave.
        /// </summary>
        public virtual void Hand_Full_Animation()
        {
            if (Side == Grid.Current.Side)
            {
                Grid.Current.Grave.Add_Card(this);
            }
            else
            {
                Grid.Current.Egrave.Add_Card(this);
            }
        }
        /// <summary>
        /// Setting Visible runs Init and hides every graphic, so the card stays unseen until the
        /// queued draw animation shows it. The draw animation instance comes from the
        /// Card_AnimationList, which needs its own Init to have run.
        /// </summary>
        public virtual void DrawAnimation()
        {
            Visible = false;
            Performance.Adds(Animator.Draw_Animation.Play(this));
        }

        public abstract Card_AnimationList Animator { get; }
        /// <summary>
        /// The pointer and drag handlers below do nothing here. The event system calls them on a
        /// card under the pointer, and subclasses override the ones they need.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
        }
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }
        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
        /// <summary>
        /// The getter reads only the root Image. The setter first calls Init, then toggles the root
        /// Image and every Graphic returned by GetComponentsInChildren, which includes the root
        /// itself and, by default, only active children. The lazily created highlight zones are
        /// Graphics, so they are switched as well.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return GetComponent<Image>().enabled;
            }
            set
            {
                Init();
                GetComponent<Image>().enabled = value;
                foreach (var g in transform.GetComponentsInChildren<Graphic>())
                {
                    g.enabled = value;
                }
            }
        }
        

        public virtual CardState Current_Postion
        {
            get
            {
                return current_position;
            }

            set
            {
                current_position = value;
            }
        }

        public IPieceSource CreateBy
        {
            get
            {
                return createBy;
            }

            set
            {
                createBy = value;
            }
        }

        public bool Can_add_to_deck
        {
            get
            {
                return can_add_to_deck;
            }

            set
            {
                can_add_to_deck = value;
            }
        }

        /// <summary>
        /// Moving the zone to the last sibling draws it above the card's other children; it then
        /// tweens to opaque white over 0.3 seconds. HideAimed only fades the alpha back to 0 and
        /// leaves the sibling order as it is.
        /// </summary>
        public virtual void ShowAimed()
        {
            Attack_zone.transform.SetAsLastSibling();
            Attack_zone.DOColor(Color.white, 0.3f);
        }
        public virtual void ShowAvailable()
        {
            Available_zone.transform.SetAsLastSibling();
            Available_zone.DOColor(Color.white,0.3f);
        }
        /// <summary>
        /// The isPlaying check stops a repeated call from restarting the particle effect;
        /// HideUsable checks the same flag before stopping it.
        /// </summary>
        public virtual void ShowUsable()
        {
            if (!Usable_Effect.isPlaying)
            {
                Usable_Effect.Play();
            }
        }
        public virtual void HideUsable()
        {
            if (Usable_Effect.isPlaying)
            {
                Usable_Effect.Stop();
            }
        }
        /// <summary>
        /// True only while the card's storage is a Hand. For example, cost 3 with 2 mana gives
        /// false; cost 3 with 3 mana and at least one target gives true. Get_Available_Target is
        /// evaluated only when the cost fits.
        /// </summary>
        public bool IsUsable
        {
            get
            {
                if (Storage is Hand h)
                {
                    var mana = Grid.Current.Count_Mana(h.Side);
                    return Cost <= mana && Get_Available_Target().Count != 0;
                }
                return false;
            }
        }

        


        public virtual void HideAimed()
        {
            Attack_zone.DOColor(new Color(1, 1, 1, 0f), 0.3f);
        }
        public virtual void HideAvailable()
        {
            Available_zone.DOColor(new Color(1, 1, 1, 0f),0.3f);
        }
        /// <summary>
        /// Because the Visible setter calls this, it runs on every show or hide, not just once.
        /// </summary>
        public abstract void Init();
        /// <summary>
        /// The first access instantiates "attackzone" from the "standard" bundle under the card.
        /// Unity's null check also rebuilds the zone if it has been destroyed. Available_zone works
        /// the same way with "availablezone".
        /// </summary>
        Image Attack_zone
        {
            get
            {
                if (attack_zone == null)
                {
                    attack_zone = Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard", "attackzone"),transform);
                }
                return attack_zone;
            }
        }
        Image Available_zone
        {
            get
            {
                if (available_zone == null)
                {
                    available_zone = Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard", "availablezone" ), transform);
                }
                return available_zone;
            }
        }
        /// <summary>
        /// Created the same way as the zones, and then centered on the card by setting its local
        /// position to zero.
        /// </summary>
        ParticleSystem Usable_Effect
        {
            get
            {
                if (usable_Effet == null)
                {
                    usable_Effet = Instantiate(AssetBundleLoader.Current.LoadAsset<ParticleSystem>("standard", "Usable_Effect"), transform);
                    usable_Effet.transform.localPosition = Vector3.zero;
                }
                return usable_Effet;

            }
        }

        /// <summary>
        /// A serializable list of conditions combined with AND; a card matches only if every
        /// condition matches.
        /// </summary>
        [System.Serializable]
        public class Card_Judgement
        {
            [System.Serializable]
            public class Condition
            {
                public enum Target_Test
                {
                    Is,
                    match
                }
                public Target_Test target_Test;
                public enum Is_Test
                {
                    me,
                    piece,
                    spell
                }
                public Is_Test is_Test;
                public Piece_Judgement judgement = new Piece_Judgement();
                /// <summary>
                /// The Is test compares the reference with me_ref, or checks whether p is a Piece
                /// or a Spell. The match test passes both cards to Piece_Judgement cast with as, so
                /// a card that is not a Piece arrives as null. An unlisted is_Test value breaks out
                /// and returns false.
                /// </summary>
                public bool Match(Card p, Card me_ref)
                {
                    switch (target_Test)
                    {
                        case Target_Test.Is:
                            switch (is_Test)
                            {
                                case Is_Test.me:
                                    return p == me_ref;
                                case Is_Test.piece:
                                    return p is Piece;
                                case Is_Test.spell:
                                    return p is _Spell.Spell;

                            }
                            break;
                        case Target_Test.match:
                            return judgement.Match((p as Piece), (me_ref as Piece));
                    }
                    return false;
                }
            }
            [SerializeField]
            List<Condition> conditions = new List<Condition>();
            /// <summary>
            /// Stops at the first failing condition. An empty list returns true, so every card
            /// matches.
            /// </summary>
            public bool Match(Card c, Card me_ref)
            {
                foreach (var con in conditions)
                {
                    if (!con.Match(c, me_ref))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}

/*
 * Defines a spell card that builds its UI when created and exposes which grid objects it may
 * target. Create_Spell or Create_Piece instantiate the prefab, set Side, then call Init. Init
 * builds a cost-only frame whose colour depends on whether the spell's side matches the grid's
 * side, then loads the full artwork asynchronously and caches it. Get_Available_Target filters the
 * current grid's tiles by the needTarget setting. ShowAimingArea and HideAimingArea drive the
 * grid's highlight. Pointer events are handed straight to Selector.Current. Excute, BeforeEvent
 * and AfterEvent are empty virtual hooks for concrete spells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Dordaria._Selector;
using System;
using Dordaria.Animation.CardAnimation;
using Dordaria._GridEvent;
using TMPro;
using Dordaria.Animation.DeckCreatorAnimation;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Core._Tile;

namespace Dordaria.Core._Spell
{
    /// <summary>
    /// 法术的抽象类
    /// </summary>
    public class Spell : Card, IDamageSource, IHealSource, IAbilitySource, IPieceSource, IGridEventListener
    {
        #region "元素"
        #region "私有字段"
        [SerializeField]
        [Tooltip("法术预设名（需要保证唯一性）")]
        private string spellName;

        [SerializeField]
        [Header("Spell字段")]
        [Tooltip("释放法术时需要指定的对象类型，仅在于法术本身逻辑不冲突时生效")]
        private TargetType needTarget;

        [SerializeField]
        [Tooltip("法术的类型")]
        private SpellType spellType;

        [SerializeField]
        [Header("Particles")]
        protected ParticleSystem particle;
        public AudioSource sound;

        private Sprite fullImage;


        private Multiple_Language_Description spell_Description;
        #endregion

        /// <summary>
        /// Serialized but hidden from the inspector; pointer handling in this class goes through
        /// Selector.Current instead.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        Selector sel;
        /// <summary>
        /// Set by the first Init; it stops InitFrame and RegisterListener from running again on
        /// later Init calls.
        /// </summary>
        bool inited;

        /// <summary>
        /// Filled lazily by Spell_Animator from a component on the same object.
        /// </summary>
        Spell_AnimationList animator;

        #endregion
        #region "公共属性"
        /// <summary>
        /// Damage types this spell deals, set per prefab in the inspector.
        /// </summary>
        [SerializeField]
        [Tooltip("伤害类型")]
        protected List<DamageType> parameterD = new List<DamageType>();
        #endregion

        #region "公共方法"
        /// <summary>
        /// 取法术名
        /// </summary>
        /// <returns></returns>
        public override string CardName { get { return spellName; } }

        public static Spell Create_Spell(string spell_name, int side, Transform parent = null)
        {
            // Places the spell at the parent's origin with unit scale.
            return Create_Piece(spell_name, side, parent, Vector3.zero, Vector3.one);
        }
        public static Spell Create_Piece(string spell_name, int side, Transform parent, Vector3 local_position, Vector3 local_scal)
        {
            // Loads the prefab named spell_name from the spell_prefab bundle.
            var pref = AssetBundleLoader.Current.LoadAsset<Spell>("spell_prefab", spell_name, true);
            Spell ins = Instantiate(pref, parent);
            // Side must be set before Init, because InitFrame compares it with the grid's side to
            // choose the frame colour.
            ins.Side = side;
            ins.Init();
            // Position and scale are applied after Init, so they also hold for the frame child
            // that Init adds.
            ins.transform.localPosition = local_position;
            ins.transform.localScale = local_scal;
            return ins;
        }
        public override void Init()
        {
            InitFrame();
            // The callback leaves the existing Image sprite unchanged when the artwork fails to
            // load and null comes back.
            Full_Img((sprite => { if (sprite != null) GetComponent<Image>().sprite = sprite; }));
            // Only the first Init registers; a repeated Init just reapplies the artwork, which is
            // then served from the cache.
            if (!inited) RegisterListener();
            inited = true;
        }
        public void InitFrame()
        {
            try
            {
                if (!inited)
                {
                    string colored;
                    if (Grid.Current == null)
                    {
                        // With no grid, as outside a match, the frame falls back to the same
                        // colour used for the viewer's own cards.
                        colored = "frameb";
                    }
                    else
                    {
                        // For example, a Side 1 spell seen on a grid whose Side is 0 gets "framer"
                        // + rarity, and a Side 0 spell gets "frameb" + rarity.
                        colored = Side != Grid.Current.Side ? "framer" : "frameb";
                    }

                    var frame = Instantiate(AssetBundleLoader.Current.LoadAsset<GameObject>("frame_prefab/2", $"{colored}{rarity}", false));
                    frame.transform.SetParent(transform);
                    frame.name = "frame";
                    frame.transform.localPosition = Vector3.zero;
                    frame.transform.localScale = Vector3.one;
                    TextMeshProUGUI attack = frame.transform.Find("attack").GetComponent<TextMeshProUGUI>();
                    TextMeshProUGUI hp = frame.transform.Find("hp").GetComponent<TextMeshProUGUI>();
                    TextMeshProUGUI cost = frame.transform.Find("cost").GetComponent<TextMeshProUGUI>();
                    TextMeshProUGUI order = frame.transform.Find("ordre").GetComponent<TextMeshProUGUI>();
                    // Spells show only their cost, so the attack, hp and order labels of the
                    // shared frame are blanked.
                    attack.text=string.Empty;
                    hp.text = string.Empty;
                    cost.text = Cost.ToString();
                    order.text = string.Empty;
                }

            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######初始化法术卡框时出现了错误######", CustomPrint.Q.PrintType.Error);
                // Reading CardName can itself fail, so it gets its own guard; the original
                // exception is still printed afterwards.
                try
                {
                    string _extra = string.Empty;
                    _extra += "法术名:" + CardName + "\n";
                    CustomPrint.Q.print(_extra, CustomPrint.Q.PrintType.Error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.Error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.Error);
            }
            
        }
      
        public TargetType Needtarget
        {
            get { return needTarget; }
            set { needTarget = value; }
        }
        public SpellType Spelltype { get => spellType; set => spellType = value; }


        /// <summary>
        /// 获取卡牌大图
        /// </summary>
        /// <param name="callback">回调函数</param>
        public override void Full_Img(Action<Sprite> callback)
        {
            // A cached sprite is returned at once, before this method returns, whereas a load
            // completes later through the bundle loader's callback.
            if (fullImage != null)
            {
                callback(fullImage);
                return;
            }
            AssetBundleLoader.Current.LoadAssetAsync<Sprite>("spell/fullimage/" + CardName, CardName, false, (Sprite sprite) =>
            {
                if (sprite != null)
                {
                    // Only a successful load is cached, so a failed load is retried on the next
                    // call.
                    fullImage = sprite;
                }
                // The callback runs even when loading fails, receiving null, so every caller must
                // check for it.
                callback(sprite);
            });
        }

        /// <summary>
        /// 取全部可释放对象（不考虑自身范围）
        /// </summary>
        /// <returns>可释放目标列表</returns>
        public override List<ISelectableGridObject> Get_Available_Target()
        {
            // Each case below walks every tile of Grid.Current, and the result holds either tiles
            // or the pieces standing on them.
            List<ISelectableGridObject> все = new List<ISelectableGridObject>();
            try
            {
                Grid g = Grid.Current;
             
                switch (Needtarget)
                {
                    // No target kind: every tile qualifies, whether or not a piece stands on it.
                    case TargetType.none:
                        foreach (Tile t in g.Tilelist)
                        {
                            все.Add(t);
                        }
                        break;
                    case TargetType.enemy:
                        foreach (Tile t in g.Tilelist)
                        {
                            // Keeps only pieces owned by a side other than this spell's side;
                            // empty tiles are skipped.
                            if (t.Piece == null || t.Piece.Side == Side)
                                continue;
                            все.Add(t.Piece);
                        }
                        break;
                    case TargetType.ally:
                        foreach (Tile t in g.Tilelist)
                        {
                            if (t.Piece == null || t.Piece.Side != Side)
                                continue;
                            все.Add(t.Piece);
                        }
                        break;
                    case TargetType.tile:
                        foreach (Tile t in g.Tilelist)
                        {
                            // Only empty tiles count here; occupied tiles are skipped.
                            if (t.Piece != null) continue;
                            все.Add(t);
                        }
                        break;
                    case TargetType.piece:
                        foreach (Tile t in g.Tilelist)
                        {
                            if (t.Piece == null)
                                continue;
                            все.Add(t.Piece);
                        }
                        break;
                    case TargetType.any:
                        foreach (Tile t in g.Tilelist)
                        {
                            // Gives one entry per tile: the piece where one stands, otherwise the
                            // tile itself.
                            if (t.Piece != null) все.Add(t.Piece);
                            else все.Add(t);
                        }
                        break;
                    // Any unlisted target type yields an empty list.
                    default:
                        break;
                }
                return все;
            }
            catch (Exception e)
            {
                CustomPrint.Q.print("######初始化法术卡框时出现了错误######", CustomPrint.Q.PrintType.Error);
                try
                {
                    string _extra = string.Empty;
                    _extra += "法术名:" + CardName + "\n";
                    CustomPrint.Q.print(_extra, CustomPrint.Q.PrintType.Error);
                }
                catch
                {
                    CustomPrint.Q.print("获取错误信息失败", CustomPrint.Q.PrintType.Error);
                }
                CustomPrint.Q.print(e, CustomPrint.Q.PrintType.Error);
                // On failure, for example when there is no current grid, the error is logged and
                // an empty list is returned, so callers never receive null.
                return new List<ISelectableGridObject>();
            }
        }

      


        /// <summary>
        /// 预释放（预载神装）会将对应目标的施法范围进行高亮显示
        /// </summary>
        /// <returns></returns>
        public virtual void ShowAimingArea(ISelectableGridObject target)
        {
            // Clears earlier highlights first so that only the new aim stays lit.
            HideAimingArea();
            Grid g = Grid.Current;
            List<ISelectableGridObject> все = new List<ISelectableGridObject>();
            // By default only the chosen target itself is highlighted; subclasses can override
            // this to show a wider area.
            все.Add(target);
            g.ShowAttackTarget(все);
        }
        /// <summary>
        /// 撤销预释放（神之力被撤销）会将高亮显示的对象撤销
        /// </summary>
        /// <returns></returns>
        public virtual void HideAimingArea()
        {
            Grid.Current.HideAttackTarget();
        }
        #endregion
        public override string Name_Depend_On_Language
        {
            get{return Spell_Description.Name;}
        }
        public override string Description
        {
            get
            {
                string _des = string.Empty;
                // A zero-cost spell gets an extra localized line in front of its description,
                // saying that it does not use up a play.
                if (Cost == 0)
                    _des += new Multiple_Language_String("此卡牌不占用出牌机会").Value + '\n';
                _des += Spell_Description.Description;
                return _des;
            }
        }

        public override string GetNaiveDescription => Description;

        public override string GetStory
        {
            get
            {
                return Spell_Description.Story;
            }
        }

        public Multiple_Language_Description Spell_Description
        {
            get
            {
                // Fetched on first use from a component on the same object and then reused.
                if (spell_Description == null)
                {
                    spell_Description = GetComponent<Multiple_Language_Description>();
                }
                return spell_Description;
            }
        }

        /// <summary>
        /// Base-class code that asks for the card animator receives this spell's own animation
        /// list.
        /// </summary>
        public override Card_AnimationList Animator => Spell_Animator;

        public Spell_AnimationList Spell_Animator
        {
            get
            {
                if(animator==null)
                animator= GetComponent<Spell_AnimationList>();
                return animator;
            }
        }

        public string SourceName => Name_Depend_On_Language;


        /// <summary>
        /// Does nothing here; concrete spells override it to carry out their effect for the cast
        /// event.
        /// </summary>
        public virtual void Excute(GridEvent_Cast_Spell e)
        {

        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            // Every pointer handler passes this card and the event data to the current Selector,
            // which decides how to respond.
            Selector.Current.PointerDown(this, eventData);
        }


        public override void OnPointerUp(PointerEventData eventData)
        {
            Selector.Current.PointerUp(this, eventData);
        }


        public override void OnPointerClick(PointerEventData eventData)
        {
            Selector.Current.PointerClick(this, eventData);
        }


        public override void OnDrag(PointerEventData eventData)
        {
            Selector.Current.Drag(this, eventData);
        }


        public override void OnPointerEnter(PointerEventData eventData)
        {
            Selector.Current.PointerEnter(this, eventData);
        }



        public override void OnPointerExit(PointerEventData eventData)
        {
            Selector.Current.PointerExit(this, eventData);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            Selector.Current.BeginDrag(this, eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            Selector.Current.EndDrag(this, eventData);
        }

        /// <summary>
        /// Spells register no grid-event listeners of their own at this level, so the registration
        /// Init makes has no effect.
        /// </summary>
        public override void RegisterListener()
        {
        }

        public override void DisregisterListener()
        {
        }

        public override bool ContainsKeyWord(string keyword, int depth)
        {
            if (spell_Description == null)
            {
                spell_Description = GetComponent<Multiple_Language_Description>();
            }
            // Depth 2 is lowered to 1 before searching; other depths pass through unchanged, so 2
            // searches as 1 and 3 stays 3.
            return spell_Description.ContainsKeyWord(keyword, depth==2?1:depth);
        }

        /// <summary>
        /// Empty grid-event hooks that subclasses may override to react before or after an event.
        /// </summary>
        public virtual void BeforeEvent(GridEvent e)
        {
        }

        public virtual void AfterEvent(GridEvent e)
        {
        }
    }
}

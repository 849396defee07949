/*
 * A hero skill as a clickable UI element on the board. It holds a cost, a target type and per-turn
 * and per-game usage counters, and these counters decide whether the skill is available. Pointer
 * and drag input is forwarded to Selector.Current with the skill as source. GetAvailableTarget
 * scans Grid.Current's tile array to list candidate targets, and SkillToInt and InToSkill turn a
 * skill into a number and back. The event hooks are empty virtual methods for derived skills. The
 * name, description and story come from the required Multiple_Language_Description on the same
 * object.
 */
using System.Collections.Generic;
using UnityEngine;
using CustomPrint;
using DG.Tweening;
using UnityEngine.UI;
using Dordaria._Selector;
using Dordaria._GridEvent;
using UnityEngine.EventSystems;
using System;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Other;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Tile;

namespace Dordaria.Core._Skill
{
    /// <summary>
    /// The required component guarantees that the lazy GetComponent in Skill_Description finds
    /// something.
    /// </summary>
    [RequireComponent(typeof(Multiple_Language_Description))]
    public class Skill : MonoBehaviour, IDamageSource, IHealSource, IGridEventListener, ISelectableGridObject, IMiniDescriptable, IAbilitySource, IPieceSource, IGridEventSource,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// 英雄技能名
        /// </summary>
        [SerializeField]
        [Tooltip("英雄技能名")]
        private string skillname;
        /// <summary>
        /// 该技能需要指定的目标类型
        /// 仅在于法术本身逻辑不冲突时生效
        /// </summary>
        [SerializeField]
        [Tooltip("需要指定的目标类型，仅在于法术本身逻辑不冲突时生效")]
        private TargetType needtarget;
        /// <summary>
        /// 使用需要花费的 Cost-点数
        /// </summary>
        [SerializeField]
        [Tooltip("消耗")]
        private int cost;
        /// <summary>
        /// 每回合可以使用的次数，默认为1次
        /// </summary>
        [SerializeField]
        [Tooltip("每回合可以使用的次数")]
        private int use_per_turn=1; //1表示可以使用1次
        /// <summary>
        /// 每回合已经使用的次数，将在每回合开始时置0
        /// </summary>
        private int already_use_per_turn;
        /// <summary>
        /// 每局游戏可以使用的次数
        /// </summary>
        [SerializeField]
        [Tooltip("每局游戏可以使用的次数")]
        private int use_per_game=int.MaxValue;
        /// <summary>
        /// 每局游戏已经使用的次数
        /// </summary>
        private int already_use_per_game;          
        [SerializeField]
        [Header("Skill Parameter")]
        [Tooltip("额外整数参数")]
        protected List<int> intParameters;//额外整数参数
        [SerializeField]
        [Header("Effect")]
        protected ParticleSystem particle;
        [SerializeField]
        protected AudioSource sound;
        /// <summary>
        /// The owning hero, set through Me. GetAvailableTarget for enemy or ally, and SkillToInt,
        /// read its Side, so it must be assigned before those are used.
        /// </summary>
        private Hero me;
        /// <summary>
        /// Cache filled on the first read of Skill_Description.
        /// </summary>
        private Multiple_Language_Description skill_Description;

        #region Graphic
        /// <summary>
        /// If left empty in the inspector, Attack_zone creates it from the asset bundle on first
        /// access; the same applies to available_zone.
        /// </summary>
        [SerializeField]
        private Image attack_zone;
        [SerializeField]
        private Image available_zone;
        #region 显隐属性 & 技能框框泡泡
        /// <summary>
        /// Shows or hides only the Image on this object; the overlay children keep their own state.
        /// Each access calls GetComponent again.
        /// </summary>
        public bool Visible
        {
            set
            {
                GetComponent<Image>().enabled=value;
            }
            get
            {
                return GetComponent<Image>().enabled;
            }
        }
        /// <summary>
        /// Base version does nothing; the argument is the grid event the skill was listening for.
        /// </summary>
        public virtual void Excute(GridEvent e)
        {
            //执行技能的逻辑，传入是监听的事件
        }
        /// <summary>
        /// Clears any earlier highlight first so only this one target is marked. The target is
        /// wrapped in a list because ShowAttackTarget takes a collection.
        /// </summary>
        public virtual void ShowAimingArea(ISelectableGridObject target)
        {
            HideAimingArea();
            var grid=Grid.Current;
            var list=new List<ISelectableGridObject>();
            list.Add(target);
            grid.ShowAttackTarget(list);
        }
        public virtual void HideAimingArea()
        {
            Grid.Current.HideAttackTarget();
        }
        /// <summary>
        /// 获取该技能可能作用的目标list
        /// </summary>
        /// <returns></returns>
        public virtual List<ISelectableGridObject> GetAvailableTarget()
        {
            var list=new List<ISelectableGridObject>();
            var grid=Grid.Current;
            // Every case walks the full Tilelist, with dimension 0 as width and dimension 1 as
            // height. A value matching no case returns the empty list.
            switch (Needtarget)
            {
                // none lists every tile whether occupied or not, so an 8x8 board gives 64 tiles.
                case TargetType.none:
                    var ts=grid.Tilelist;
                    var width=ts.GetLength(0);
                    var height=ts.GetLength(1);
                    for (int i=0;i<width;i++)
                    {
                        for(int j=0;j<height;j++)
                        {
                            var t=ts[i,j];
                            list.Add(t);
                        }
                    }
                    break;
                case TargetType.enemy:
                    var ts2=grid.Tilelist;
                    var width2=ts2.GetLength(0);
                    var height2=ts2.GetLength(1);
                    for (int i=0;i<width2;i++)
                    {
                        for(int j=0;j<height2;j++)
                        {
                            Tile t=ts2[i,j];
                            // The null check comes first, so empty tiles are skipped before Side
                            // is read. A piece counts as an enemy when its Side differs from the
                            // owner's.
                            if(t.Piece!=null&&t.Piece.Side!=Me.Side)
                            {
                                list.Add(t.Piece);
                            }
                        }
                    }
                    break;
                case TargetType.ally:
                    var ts3=grid.Tilelist;
                    var width3=ts3.GetLength(0);
                    var height3=ts3.GetLength(1);
                    for (int i=0;i<width3;i++)
                    {
                        for(int j=0;j<height3;j++)
                        {
                            Tile t=ts3[i,j];
                            if(t.Piece!=null&&t.Piece.Side==Me.Side)
                            {
                                list.Add(t.Piece);
                            }
                        }
                    }
                    break;
                // tile lists only empty tiles, the opposite of the piece case.
                case TargetType.tile:
                    var ts4=grid.Tilelist;
                    var width4=ts4.GetLength(0);
                    var height4=ts4.GetLength(1);
                    for (int i=0;i<width4;i++)
                    {
                        for(int j=0;j<height4;j++)
                        {
                            Tile t=ts4[i,j];
                            if(t.Piece==null)
                            {
                                list.Add(t);
                            }
                        }
                    }
                    break;
                case TargetType.piece:
                    var ts5=grid.Tilelist;
                    var width5=ts5.GetLength(0);
                    var height5=ts5.GetLength(1);
                    for (int i=0;i<width5;i++)
                    {
                        for(int j=0;j<height5;j++)
                        {
                            Tile t=ts5[i,j];
                            if(t.Piece!=null)
                            {
                                list.Add(t.Piece);
                            }
                        }
                    }
                    break;
                // any adds exactly one entry per cell: the piece if the cell is occupied,
                // otherwise the tile itself.
                case TargetType.any:
                    var ts6=grid.Tilelist;
                    var width6=ts6.GetLength(0);
                    var height6=ts6.GetLength(1);
                    for (int i=0;i<width6;i++)
                    {
                        for(int j=0;j<height6;j++)
                        {
                            Tile t=ts6[i,j];
                            if(t.Piece!=null)
                            {
                                list.Add(t.Piece);
                            }
                            else
                            {
                                list.Add(t);
                            }
                        }
                    }
                    break;
            }
            return list;
        }
        #endregion
        #endregion
        #region life cycle
        /// <summary>
        /// BeforeEvent, AfterEvent, Register and Disregister are all no-ops here and only do
        /// something when overridden.
        /// </summary>
        public virtual void BeforeEvent(GridEvent e)
        {
            //monitor之前的事件,没有真正的发生
        }
        public virtual void AfterEvent(GridEvent e)
        {
            //技能如果需要改变事件的参数就可以使用这个方法,一般来说什么也不需要做
        }
        public virtual void Register()
        {
            //技能将自身注册进系统事件
        }
        public virtual void Disregister()
        {
            //技能将自身移出系统事件
        }
        #endregion
        #region Event
        #region event 接口实现
        /// <summary>
        /// 鼠标进入shortcut时调用Selector的相应方法
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            // All pointer and drag handlers pass this skill to Selector.Current, which decides
            // what the input means.
            Selector.Current.PointerEnter(this,eventData);
        }
        /// <summary>
        /// 鼠标离开shortcut时调用Selector的相应方法
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            Selector.Current.PointerExit(this,eventData);
        }
        /// <summary>
        /// 这些函数是必须的，否则只能自身拖拽，不能进入drop
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
        }
        public void OnPointerUp(PointerEventData eventData)
        {
        }
        public void OnDrag(PointerEventData eventData)
        {
            Selector.Current.Drag(this,eventData);
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            Selector.Current.BeginDrag(this, eventData);
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            Selector.Current.EndDrag(this, eventData);
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // Logs the localized name before the click is handed on.
            Q.print("点击：" + Skill_Name_Depend_On_Language);
            Selector.Current.PointerClick(this, eventData);
        }
        #endregion
        #endregion
        #region Convert
        /// <summary>
        /// 把技能转换为int类型
        /// </summary>
        public int SkillToInt
        {
            get
            {
                // Encodes the side in the tens and the list index in the units: side 1 with the
                // skill at index 2 gives 12. A skill not in its hero's list has index -1, giving
                // side*10 - 1.
                return Me.Side*10+me.Skills.Skills.FindIndex(x=>x==this);
            }
        }
        /// <summary>
        /// 获取指定技能,和SkilltoInt一起使用可以实现信息发送
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Skill InToSkill(int id)
        {
            // Reverses SkillToInt: 12 becomes side 12/10 = 1 and index 12%10 = 2. This round-trips
            // only for indexes 0 to 9.
            return Grid.Current.GetHero_By_Side(id/10).Skills.Skills[id%10];
        }
        #endregion
        #region 图像效果
        public void Full_Img(Action<Sprite> callback)
        {
        }
        #endregion
        #region 动画效果
        public void ShowAimed()
        {
            // Moving the overlay to the last sibling makes Unity UI draw it above the skill's
            // other children. It then fades to opaque white over 0.3 seconds.
            Attack_zone.transform.SetAsLastSibling();
            Attack_zone.DOColor(Color.white, 0.3f);
        }
        public void ShowAvailable()
        {
            Available_zone.transform.SetAsLastSibling();
            Available_zone.DOColor(Color.white, 0.3f);
        }
        public void HideAimed()
        {
            // Fades only the alpha to 0; the overlay object and its sibling order stay as they
            // are.
            Attack_zone.DOColor(new Color(1,1,1,0), 0.3f);
        }
        public void HideAvailable()
        {
            Available_zone.DOColor(new Color(1,1,1,0), 0.3f);
        }
        #endregion
        #region 属性
        public string Skillname
        {
            get
            {
                return skillname;
            }
        }
        public Hero Me
        {
            get
            {
                return me;
            }
            set
            {
                me = value;
            }
        }
        public TargetType Needtarget
        {
            get
            {
                return needtarget;
            }
        }
        /// <summary>
        /// Virtual, so a subclass can replace the stored value with its own.
        /// </summary>
        public virtual int Cost 
        {
            set
            {
                cost=value;
            }
            get
            {
                return cost;
            }
        }
        public string Skill_Name_Depend_On_Language
        {
            get
            {
                return Skill_Description.Name;
            }
        }
        public virtual string Description
        {
            get
            {
                return Skill_Description.Description;
            }
        }
        /// <summary>
        /// Goes through the virtual Description, so an override also changes this text.
        /// </summary>
        public string GetNaiveDescription=> Description;
        public string GetStory
        {
            get
            {
                return Skill_Description.Story;
            }
        }
        public Multiple_Language_Description Skill_Description
        {
            get
            {
                if(skill_Description==null)
                {
                    skill_Description=GetComponent<Multiple_Language_Description>();
                }
                return skill_Description;
            }
        }
        public int Use_per_turn
        {
            get
            {
                return use_per_turn;
            }
            set
            {
                use_per_turn=value;
            }
        }
        public int Already_use_per_turn
        {
            get
            {
                return already_use_per_turn;
            }
            set
            {
                already_use_per_turn=value;
            }
        }
        public int Use_per_game
        {
            get
            {
                return use_per_game;
            }
            set
            {
                use_per_game=value;
            }
        }
        public int Already_use_per_game
        {
            get
            {
                return already_use_per_game;
            }
            set
            {
                already_use_per_game=value;
            }
        }
        /// <summary>
        /// 判断技能是否可用
        /// </summary>
        public bool Available_to_use
        {
            // Both limits must still have room. With use_per_turn 1 and one use this turn, the
            // result is false. The default per-game limit of int.MaxValue keeps the game check
            // true in practice, and a per-turn limit of 0 makes the skill never available.
            get
            {
                return Already_use_per_game<Use_per_game&&
                    Already_use_per_turn<Use_per_turn;
            }
        }
        #endregion
        #region 接口实现

        /// <summary>
        /// This and SourceName both resolve to the localized name, so they follow the description's
        /// current language.
        /// </summary>
        public string Name_Depend_On_Language => Skill_Description.Name;

        /// <summary>
        /// 每个技能都应存在一个身份名，其中技能的身份名就是其名字
        /// </summary>
        public string SourceName=>Name_Depend_On_Language;//身份名
        #endregion

        #region 获取组件

        public Image Attack_zone
        {
            get
            {
                if(attack_zone==null)
                {
                    // Loads the attackzone prefab from the standard bundle and instantiates it as
                    // a child of this skill. The field is then set, so this happens once unless
                    // the child is destroyed.
                    attack_zone = GameObject.Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard","attackzone"),transform);
                }
                return attack_zone;
            }
        }
        public Image Available_zone
        {
            get
            {
                if(available_zone==null)
                {
                    available_zone = GameObject.Instantiate(AssetBundleLoader.Current.LoadAsset<Image>("standard","availablezone"),transform);
                }
                return available_zone;
            }
        }

        /// <summary>
        /// Explicit interface member that returns the MonoBehaviour's own gameObject.
        /// </summary>
        GameObject IMiniDescriptable.gameObject => base.gameObject;

        #endregion
    }
}

/*
 * Holds a hero's health and its links to the battle grid, the selection UI and its skills. A hero
 * is built by CreateHeroInstance, which loads the prefab from an asset bundle, falls back to
 * another prefab when it is missing, then runs Init and Skills.Init. When Grid.Current exists,
 * Init wires the Current_HP and Current_Max_Hp change events to queue HP text and bar updates on
 * Grid.Current.Perfo and to call Death at zero HP. All health changes go through those two
 * properties, so MoinsHp and PlusHp trigger the same display and death handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Dordaria.Animation.HeroAnimation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Skill;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._Selector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dordaria.Core
{

    [RequireComponent(typeof(SkillList))]
    [RequireComponent(typeof(Multiple_Language_Description))]
    [RequireComponent(typeof(General_GameStart_Animation))]
    public class Hero : MonoBehaviour, ISelectableGridObject, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        [SerializeField] [Tooltip("英雄名")] private string heroname;

        /// <summary>
        /// Set only through Current_HP, so the change event fires.
        /// </summary>
        private int current_hp;

        [SerializeField][Tooltip("生命值")][Header("Property")] private int hp;

        private int current_max_hp;

        private Selector sel;

        [SerializeField] [HideInInspector] private SkillList skills;

        [SerializeField] [HideInInspector]
        private Multiple_Language_Description hero_Description;

        [SerializeField] private List<PieceTag> tags;

        [SerializeField] [Tooltip("稀有度")] [Range(1, 4, order = 1)] protected int rarity = 1;

        /// <summary>
        /// Guards Init so the events are not subscribed a second time when it is called again.
        /// </summary>
        private bool inited = false;

        #region 选择框相关脚本

        [SerializeField] private Image attack_zone;
        [SerializeField] private Image available_zone;

        #endregion

        #region 事件

        public event Action<int> Current_Max_HpListener;

        public event Action<int> Current_HP_Event;

        #endregion

            #region 初始化

        public static IEnumerator CreateHeroInstance(string heroname, Transform parent)
        {
            return CreateHeroInstance(heroname,parent,Vector3.zero,Vector3.one);
        }
        /// <summary>
        /// The loader reports through a callback, so hero stays null until a prefab is
        /// instantiated, and the WaitUntil below blocks until then. The final yield returns the
        /// hero as the coroutine's last value for the caller to read.
        /// </summary>
        public static IEnumerator CreateHeroInstance(string heroname,Transform parent,Vector3 local_position,Vector3 local_scal)
        {
            Hero hero = null;
            AssetBundleLoader.Current.LoadAssetAsync<Hero>("hero_prefab", heroname,true, card =>
            {
                if (card != null)
                {
                    hero = GameObject.Instantiate(card, parent);
                }
                else
                {
                    // A name with no prefab loads the "nohero" prefab instead.
                    AssetBundleLoader.Current.LoadAssetAsync<Hero>("hero_prefab", "nohero" , true, card2 =>
                    {
                        hero = GameObject.Instantiate(card2, parent);
                    });
                }
            });
            yield return new WaitUntil(() => hero!=null);
            hero.Init();
            hero.transform.localPosition = local_position;
            hero.transform.localScale = local_scal;
            hero.Skills.Init();
            yield return hero;
        }
        public void Init()
        {
            if (inited == true) return;
            inited = true;
            // Keeps one of two portraits: version "f" hides image/image and leaves imagef, and any
            // other version hides imagef. A missing child makes Find return null; the exception
            // that follows is caught and reported as a warning.
            try
            {
                if (Card.ImageVersion == "f")
                {
                    transform.Find("image").Find("image").gameObject.SetActive(false);
                }
                else
                {
                    transform.Find("image").Find("imagef").gameObject.SetActive(false);
                }
            }
            catch
            {
                CustomPrint.Q.print("没有英雄图片",CustomPrint.Q.PrintType._警告与错误信息显示于场内注释);
            }
            // Without a grid no listeners are attached, so HP changes update no display and never
            // call Death.
            if (Grid.Current != null)
            {
                Current_HP_Event += UpdateHP;

                Current_HP_Event += v => { if (v <= 0) { Death(); } };

                Current_Max_HpListener += UpdateMaxHP;
            }
            // Max is set before HP so the first bar update divides by the real maximum. Because
            // current_hp starts at zero, a zero Original_Hp fires no HP event here.
            var o_hp = Original_Hp;
            Current_Max_Hp = o_hp;
            Current_HP = o_hp;
        }

        #endregion

        private void UpdateHP(int newhp)
        {
            // Queues two coroutines: the text update, then the bar with the HP fraction for this
            // side. For example, 15 of 20 gives 0.75.
            Grid.Current.Perfo.Add(PUpdateHp(newhp, Current_Max_Hp));
            Grid.Current.Perfo.Add(Grid.Current.Ui.Updatehpbar(1f*newhp/Current_Max_Hp,Side));
        }

        private void UpdateMaxHP(int newhp)
        {
            Grid.Current.Perfo.Add(PUpdateHp(Current_HP, newhp));
            Grid.Current.Perfo.Add(Grid.Current.Ui.Updatehpbar((float)Current_HP / newhp, Side));
        }

        public void ShowHeroSkill()
        {
            Skill_Bar.Skill_Bars[Side].Show(this);
        }

        /// <summary>
        /// Writes the local text when Side matches Grid.Current.Side and the enemy text otherwise.
        /// It then clears Performing so the queue can move on.
        /// </summary>
        private IEnumerator PUpdateHp(int currenthp, int hp)
        {
            if (Side == Grid.Current.Side)
                Grid.Current.Ui.hptext.text = currenthp.ToString() + " / " + Current_Max_Hp.ToString();
            else
                Grid.Current.Ui.ehptext.text = currenthp.ToString() + " / " + Current_Max_Hp.ToString();
            Performance.Performing = false;
            yield return null;
        }

        #region 危险操作

        /// <summary>
        /// 乱用可能导致英雄无敌
        /// </summary>
        public void MoinsHp(int dmg, int maxdmg = 0)
        {
            // Clamps the result between 0 and the new maximum. With 10 of 20 HP, MoinsHp(15, 5)
            // gives a maximum of 15 and HP of 0, which calls Death through the HP event. A
            // negative dmg heals.
            var cur = Current_HP;
            var max = Current_Max_Hp;
            cur -= dmg;
            max -= maxdmg;
            if (cur <= 0)
            {
                cur = 0;
            }
            if (cur > max)
            {
                cur = max;
            }

            // Max is set first, so the HP update below computes the bar against the new maximum.
            Current_Max_Hp = max;
            Current_HP = cur;
        }

        #endregion

        public void PlusHp(int php, int maxhp)
        {
            // The increase to the maximum is also added to current HP: with 10 of 20, PlusHp(3, 5)
            // gives 18 of 25. Any excess above the maximum is cut back, which fires the HP event
            // once more.
            Current_Max_Hp +=  maxhp;
            Current_HP += (php + maxhp);
            if (Current_HP > Current_Max_Hp)
            {
                Current_HP = Current_Max_Hp;
            }
        }



        //英雄死亡
        public void Death()
        {
            // Queues a step that only clears Performing, then ends the game, passing true when
            // this hero is not on Grid.Current.Side.
            Grid.Current.Perfo.Add(PDeath());
            Grid.Current.FinishGame(!(Side == Grid.Current.Side));
        }

        IEnumerator PDeath()
        {
            Performance.Performing = false;
            yield return null;
        }

        #region 生命周期/脚本

        void Start()
        {
        }

        /// <summary>
        /// Looks for an exact, case-sensitive match on Skillname across the attached SkillList.
        /// </summary>
        public bool HasSkill(string s)
        {
            foreach (var i in Skills.Skills)
            {
                if (i.Skillname == s)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region 属性

        
        /// <summary>
        /// 英雄的初始血量
        /// </summary>
        public int Original_Hp { get { return hp; } set { hp = value; } }

        /// <summary>
        /// Fires the listener on every assignment, even when the value is unchanged.
        /// </summary>
        public int Current_Max_Hp
        {
            get
            {
                return current_max_hp;
            }
            set
            {
                current_max_hp = value;
                Current_Max_HpListener?.Invoke(value);
            }
        }

        public int Current_HP
        {
            set
            {
                // Assigning the current value again fires nothing.
                if (current_hp != value)
                {
                    current_hp = value;

                    Current_HP_Event?.Invoke(value);
                }
            }
            get { return current_hp; }
        }


        /// <summary>
        /// 标记是否属于敌方 true为敌方 false为我方
        /// </summary>
        public bool Isenemy { get; set; }

        public string Hero_Name_Depend_On_Language => Hero_Description.Name;

        #endregion

        /// <summary>
        /// Fetches the required component the first time it is read and caches it.
        /// </summary>
        public SkillList Skills { get => skills == null ? skills = GetComponent < SkillList >(): skills; }
        public Multiple_Language_Description Hero_Description { get => hero_Description == null ? hero_Description = GetComponent<Multiple_Language_Description>() : hero_Description; }
        public int Side { get; set; }
        public string Hero_Name { get=>heroname; set=>heroname=value; }
        public List<PieceTag> Tags { get => tags; set => tags=value; }
        public int Rarity { set => rarity = value; get => rarity; }


        #region UI控制相关脚本

        public void OnPointerEnter(PointerEventData eventData) { }

        public void OnPointerExit(PointerEventData eventData) { }

        public void OnPointerDown(PointerEventData eventData) { }

        public void OnPointerUp(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData) { }

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnEndDrag(PointerEventData eventData) { }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks are forwarded to the current Selector; the other pointer handlers do nothing.
            Dordaria._Selector.Selector.Current.PointerClick(this, eventData);
        }

        #endregion

        #region 选择框

        public void ShowAimed()
        {
            //选框图片在最上层
            attack_zone.transform.SetAsLastSibling();
            // Tweens the frame to opaque white over 0.3 seconds, and HideAimed tweens it back to
            // transparent white.
            attack_zone.DOColor(Color.white, 0.3f);
        }

        public void ShowAvailable()
        {
            //选框图片在最上层
            available_zone.transform.SetAsLastSibling();
            available_zone.DOColor(Color.white, 0.3f);
        }

        public void HideAimed()
        {
            attack_zone.DOColor(new Color(1,1,1,0), 0.3f);
        }

        public void HideAvailable()
        {
            available_zone.DOColor(new Color(1, 1, 1, 0), 0.3f);
        }

        #endregion
    }
}

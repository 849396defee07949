/*
 * Serves as the base component for piece abilities, instantiated from an asset-bundle prefab by
 * name. Each ability holds number, piece and ability parameters that are substituted into its
 * localized description text, flags saying when it fires, and empty virtual hooks that subclasses
 * override to react to grid events. QuickRegister either sets one timing flag or subscribes the
 * ability as an after-listener on the matching grid event, and QuickDisegister drops those
 * subscriptions again. OnDestroy calls Disregister, so a subclass that subscribes in Register must
 * unsubscribe in Disregister.
 */
using DG.Tweening;
using Dordaria.Animation;
using Dordaria.Animation.UIAnimation;
using Dordaria.Other;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Struct;
using Dordaria._Selector;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Core._Ability
{
    [RequireComponent(typeof(Multiple_Language_Description))]
    public class Ability:MonoBehaviour, _GridEvent.IDamageSource, _GridEvent.IHealSource, _GridEvent.IGridEventListener, _GridEvent.IAbilitySource, _GridEvent.IPieceSource, _GridEvent.IGridEventSource
    {
        #region trigger_timing
        public enum Trigger_Timing
        {
            BattleCry, LastWord, Focus, Recover, BeHurt, Resonate, Turn_Start, Turn_End
        }

        /// <summary>
        /// Maps a timing to its localized label prefix; a value with no case returns a string whose
        /// parts are all empty.
        /// </summary>
        public static Multiple_Language_String Str(Trigger_Timing s)
        {
            switch (s)
            {
                case Trigger_Timing.BattleCry:
                    return new Multiple_Language_String("战吼：", "hand", string.Empty, string.Empty);
                case Trigger_Timing.LastWord:
                    return new Multiple_Language_String("亡语:", "hand", string.Empty, string.Empty);
                case Trigger_Timing.Focus:
                    return new Multiple_Language_String("战前，", "hand", string.Empty, string.Empty);
                case Trigger_Timing.Recover:
                    return new Multiple_Language_String("战末，", "hand", string.Empty, string.Empty);
                case Trigger_Timing.BeHurt:
                    return new Multiple_Language_String("激怒，", "hand", string.Empty, string.Empty);
                case Trigger_Timing.Resonate:
                    return new Multiple_Language_String("共鸣：", "hand", string.Empty, string.Empty); 
                case Trigger_Timing.Turn_Start:
                    return new Multiple_Language_String("战斗阶段开始时：", "hand", string.Empty, string.Empty);
                case Trigger_Timing.Turn_End:
                    return new Multiple_Language_String("战斗阶段结束时：", "hand", string.Empty, string.Empty);
            }

            return new Multiple_Language_String(string.Empty, string.Empty, string.Empty, string.Empty);
        }
        #endregion


        /// <summary>
        /// Generic values for subclasses; ReplaceXYZT substitutes X, Y and Z for the _X, _Y and _Z
        /// placeholders in the description.
        /// </summary>
        [SerializeField]
        protected int parameterX;
        [SerializeField]
        protected int parameterY;
        [SerializeField]
        protected int parameterZ;
        [SerializeField]
        protected Piece parameterT;
        [SerializeField]
        protected Ability parameterA;
        [SerializeField]
        [Tooltip("如果会造成伤害，伤害的类型")]
        protected List<Dordaria._GridEvent.DamageType> parameterD;
        [SerializeField]
        [Header("Effect")]
        protected ParticleSystem particle;
        [SerializeField]
        protected AudioSource sound;

        [SerializeField]
        [Tooltip("如果为真，则本技能无法被移除")]
        [Header("PreTester")]
        private bool unRemovable;
        [SerializeField]
        [Tooltip("如果为真，则该技能时会在回合结束时被移除")]
        private bool temporary;
        [SerializeField]
        [Tooltip("是否要在被召唤时发动")]
        private bool isBattleCry;
        [SerializeField]
        [Tooltip("是否要在死亡时发动")]
        private bool isLastWord;
        [SerializeField]
        [Tooltip("是否要在回合开始时发动")]
        private bool isTurnStartAbility;
        [SerializeField]
        [Tooltip("是否要在回合结束时发动")]
        private bool isTurnEndAbility;
        [SerializeField]
        [Tooltip("是否是会影响到随从行动顺序的技能")]
        private bool isActionOrdreAbility;
        [SerializeField]
        [Tooltip("是否是会影响到自己或其他随从如何选择目标的技能")]
        private bool isTargetSelectAbility;
        private Multiple_Language_Description description;
        /// <summary>
        /// When set, Description appends this source's name after the text.
        /// </summary>
        private _GridEvent.IAbilitySource created_by;
        private static List<System.Enum> Empty = new List<Enum>();
        /// <summary>
        /// Owning piece, serialized but hidden in the Inspector; SourceName reads it, so it must be
        /// set before another ability reports this one as its creator.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        private Piece me;

        public static Ability CreateAbility(string ability_name, Transform parent=null)
        {
            // Loads the named prefab from the ability bundle and instantiates a copy, under parent
            // when one is given.
            return Instantiate<Ability>(AssetBundleLoader.Current.LoadAsset<Ability>("ability_prefab", ability_name, true),parent);
        }

        public virtual string NaiveDescription
        {
            get
            {
                string str = String.Empty;
                str += $"<b>{AbilityName}</b>";

                return str;
            }
        }

        public virtual string Description
        {
            get
            {
                string desc = MDescription.Description;
                // X is read through the virtual ParameterX, so an override changes the shown
                // number, while Y, Z, T and A use the raw fields.
                desc=ReplaceXYZT(desc, ParameterX, parameterY, parameterZ, parameterT, parameterA);
                if (Created_by != null)
                {
                    // Appended after ReplaceXYZT has stripped tags, so this italic markup survives
                    // in the result.
                    desc += "<i>" + "[来自 " + created_by.SourceName + "]" + "</i>";
                }
                return desc; 
            }
        }

        /// <summary>
        /// Each placeholder is replaced only when its argument is supplied; a missing one stays as
        /// literal text. The regex then removes every angle-bracket tag without whitespace,
        /// including tags inside substituted names. Example: "Deal _X to &lt;b&gt;_T&lt;/b&gt;"
        /// with X = 3 and a piece named Wolf gives "Deal 3 to Wolf".
        /// </summary>
        public virtual string ReplaceXYZT(String s, int? X=null, int? Y=default, int? Z=default, Piece T=null,Ability A = null)
        {
            StringBuilder sb = new StringBuilder(s);
            if (X.HasValue)
            {
                sb.Replace("_X", X.ToString());
            }

            if (Y.HasValue)
            {
                sb.Replace("_Y", Y.ToString());
            }
            if (Z.HasValue)
            {
                sb.Replace("_Z", Z.ToString());
            }
            if (T != null)
            {
                sb.Replace("_T", T.Name_Depend_On_Language);
            }
            
            if (A != null)
            {
                sb.Replace("_A", A.AbilityName);
            }
            return Regex.Replace(sb.ToString(), @"<\S*?>", string.Empty);
        }

        public virtual void Judge_Attack_Range(Piece attacker, Piece.Selected_Attack_Target targets) { }

        /// <summary>
        /// Ensures event listeners are released when the component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            Disregister();
        }

        //-------------------------------Listner----------------------------------
        public virtual void Register()
        {

        }

        public virtual void Disregister()
        {

        }

        public virtual void Excute(_GridEvent.GridEvent e)
        {

        }

        public virtual void BeforeEvent(_GridEvent.GridEvent e)
        {

        }

        public virtual void AfterEvent(_GridEvent.GridEvent e)
        {

        }

        public virtual void OnAdd()
        {

        }

        public virtual void OnRemove()
        {

        }

        /// <summary>
        /// Virtual so subclasses can compute X; Description uses this property rather than the
        /// field.
        /// </summary>
        public virtual int ParameterX { get => parameterX; set => parameterX = value; }

        public virtual void JugeAvailable(AvailableTargetJugement[, ] mat)
        {

        }

        public bool IsBattleCry { get => isBattleCry; set => isBattleCry = value; }
        public bool IsLastWord { get => isLastWord; set => isLastWord = value; }
        public bool IsTurnStartAbility { get => isTurnStartAbility; set => isTurnStartAbility = value; }
        public bool IsTurnEndAbility { get => isTurnEndAbility; set => isTurnEndAbility = value; }
        /// <summary>
        /// Exposes the action-order flag.
        /// </summary>
        public bool IsDisordreAbility { get => isActionOrdreAbility; set => isActionOrdreAbility = value; }
        public bool IsTargetSelectAbility { get => isTargetSelectAbility; set => isTargetSelectAbility = value; }
        public bool Temporary { get => temporary; set => temporary = value; }

        public Piece ParameterT { get => parameterT; set => parameterT = value; }
        public int ParameterY { get => parameterY; set => parameterY = value; }

        public virtual string AbilityName => MDescription.Name;
        /// <summary>
        /// Empty string when no piece parameter is set.
        /// </summary>
        public virtual string ParameterT_Depend_On_Language
        {
            get
            {
                if (ParameterT == null)
                    return String.Empty;
                return ParameterT.Piece_Name_Depend_On_Language;
            }
        }

        public Piece Me { get => me; set => me = value; }

        /// <summary>
        /// Fetched lazily from the same object; the RequireComponent attribute makes sure the
        /// component is there.
        /// </summary>
        public Multiple_Language_Description MDescription
        {
            get
            {
                if (description == null)
                {
                    description = GetComponent<Multiple_Language_Description>();
                }
                return description;
            }
            set
            {
                description = value;
            }
        }

        public int ParameterZ { get => parameterZ; set => parameterZ = value; }
        /// <summary>
        /// By default an ability needs no battle-cry target and GetBattleCryTarget returns null.
        /// </summary>
        public virtual bool Require_Battle_Cry_Target => false;
        public _GridEvent.IAbilitySource Created_by { get => created_by; set => created_by = value; }
        public string SourceName => Me.Name_Depend_On_Language;

        public virtual List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            return null;
        }

        /// <summary>
        /// Clears the four flag timings first, so at most one of them holds afterwards. Focus sets
        /// the turn-start flag and Recover the turn-end flag, while the event timings subscribe to
        /// grid events and leave all four flags false.
        /// </summary>
        protected void QuickRegister(Trigger_Timing choice)
        {
            IsBattleCry = false;
            IsLastWord = false;
            IsTurnStartAbility = false;
            IsTurnEndAbility = false;
            switch (choice)
            {
                case Trigger_Timing.BattleCry:
                    IsBattleCry = true;
                    break;

                case Trigger_Timing.LastWord:
                    IsLastWord = true;
                    break;

                case Trigger_Timing.Focus:
                    IsTurnStartAbility = true;
                    break;

                case Trigger_Timing.Recover:
                    IsTurnEndAbility = true;
                    break;

                case Trigger_Timing.BeHurt:
                    _GridEvent.GridEvent_Damage.instance.RegisterAfter(this);
                    break;

                case Trigger_Timing.Resonate:
                    _GridEvent.GridEvent_Use_Skill.instance.RegisterAfter(this);
                    _GridEvent.GridEvent_Cast_Spell.instance.RegisterAfter(this);
                    break;
                case Trigger_Timing.Turn_Start:
                    _GridEvent.GridEvent_Battle_Phase_Start.instance.RegisterAfter(this);
                    break;
                case Trigger_Timing.Turn_End:
                    _GridEvent.GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
                    break;
            }
        }

        /// <summary>
        /// Only the event-based timings are undone here; flags set by QuickRegister stay set. Call
        /// it with the same choice that was registered.
        /// </summary>
        protected void QuickDisegister(Trigger_Timing choice)
        {
            switch (choice)
            {
                case Trigger_Timing.BattleCry:

                    break;

                case Trigger_Timing.LastWord:

                    break;

                case Trigger_Timing.Focus:

                    break;

                case Trigger_Timing.Recover:

                    break;

                case Trigger_Timing.BeHurt:
                    _GridEvent.GridEvent_Damage.instance.DisregisterAfter(this);
                    break;

                case Trigger_Timing.Resonate:
                    _GridEvent.GridEvent_Use_Skill.instance.DisregisterAfter(this);
                    _GridEvent.GridEvent_Cast_Spell.instance.DisregisterAfter(this);
                    break;

                case Trigger_Timing.Turn_Start:
                    _GridEvent.GridEvent_Battle_Phase_Start.instance.DisregisterAfter(this);
                    break;
                case Trigger_Timing.Turn_End:
                    _GridEvent.GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
                    break;
            }
        }

        //-----------------------------Source------------------------

        public bool UnRemovable { get => unRemovable; set => unRemovable = value; }
        /// <summary>
        /// Supplies the name that ReplaceXYZT puts in place of _A.
        /// </summary>
        public Ability ParameterA { get => parameterA; set => parameterA = value; }
    }


}

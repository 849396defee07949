/*
 * Attaches an ability to a piece as a grid event. The caller fills ThePiece, the optional
 * parameters, temporary and source, and sets either ability_type or the generic T. RealExcute runs
 * TriggerBefore and, only while successful is true, adds the ability through ThePiece.Abilitylist.
 * It then calls TriggerAfter, and finally hands the new ability, or null, to callback.
 */
using System;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Debug=UnityEngine.Debug;
using Dordaria.Core._Skill;
using UnityEngine;
using UnityEngine.UI;
namespace Dordaria._GridEvent
{
    /// <summary>表示一次使一个能力附着到一个棋子身上的传送</summary>
    public class GridEvent_Add_Ability<T> : GridEvent where T : Ability
    {
        /// <summary>Excute前触发的监听的监听器们</summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        /// <summary>Excute后触发的监听的监听器们</summary>
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        /// <summary>
        /// The class is generic, so each closed type GridEvent_Add_Ability&lt;X&gt; has its own
        /// instance and its own Lbefore and Lafter lists. Listeners registered for one T never see
        /// additions made under another T.
        /// </summary>
        public static GridEvent_Add_Ability<T> instance = new GridEvent_Add_Ability<T>();
        public Piece ThePiece;
        public int? parameterX;
        public int? parameterY;
        public int? parameterZ;
        /// <summary>能力是否为临时能力</summary>
        public bool temporary;
        public IAbilitySource source;
        /// <summary>不为空时，将会使用此能力类型添加，而不是类型T。</summary>
        public Ability ability_type;
        /// <summary>在Excute后触发的回调</summary>
        public Action<Ability> callback;
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }
        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? "{" + ThePiece + "}" : "null") + "\ntemporary=" + temporary + "\nsource=" + (source != null ? "{" + source + "}" : "null") + "\nability_type=" + (ability_type != null ? "{" + ability_type + "}" : "null") + "\n";
        }
        protected override void RealExcute()
        {
            Ability a = null;
            TriggerBefore();//后面追加的异常需要不触发回调. 如果有错的话必须preview要知道                               
            if (successful)
            {
                // A non-null ability_type wins over T. T then only decides which static listener
                // lists and which shared instance this event belongs to.
                if (ability_type != null)
                {
                    a = ThePiece.Abilitylist.Add(ability_type, parameterX, parameterY, parameterZ, temporary, source);
                }
                else
                {
                    a = ThePiece.Abilitylist.Add<T>(parameterX, parameterY, parameterZ, temporary, source);
                }              
                TriggerAfter();
            }
            // Runs whether or not the add happened. When successful was false, a is still null, so
            // callback receives null and must handle it.
            if (callback != null) callback(a);
        }
    }
}

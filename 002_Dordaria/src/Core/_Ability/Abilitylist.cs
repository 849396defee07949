/*
 * Keeps one Piece's abilities as Ability components on this object's child transforms, mirrored in
 * a list. Init fills the list once from existing children. Add parents an ability here, sets its
 * owner, then calls Register and OnAdd. The removal paths call OnRemove then Disregister and skip
 * UnRemovable abilities. Errors are caught and logged through Q.print, giving null or false
 * instead of an exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;
using CustomPrint;

namespace Dordaria.Core._Ability
{
    /// <summary>
    /// 用于储存棋子的特殊技能
    /// </summary>
    [RequireComponent(typeof(Piece))]
    public class Abilitylist : MonoBehaviour
    {
        #region Field
        private Piece piece;
        private bool inited = false;

        #endregion

        #region Property
        /// <summary>
        /// 能力列表
        /// </summary>
        [SerializeField]
        [Tooltip("能力列表")]
        private List<Ability> ab = new List<Ability>();

        /// <summary>
        /// Exposes the list itself, not a copy; edits made through it skip Register, OnAdd,
        /// OnRemove and Disregister.
        /// </summary>
        public List<Ability> Ab => ab;
        /// <summary>
        /// 拥有该能力列表的棋子
        /// </summary>
        public Piece Piece
        {
            // Looks up the Piece on this GameObject on first read and caches it; RequireComponent
            // keeps one attached.
            get
            {
                if (piece == null)
                {
                    piece = GetComponent<Piece>();
                }
                return piece;
            }
        }

        #endregion

        #region Method
        /// <summary>
        /// Rebuilds the list from the direct child objects and makes this piece the owner of each
        /// ability found; it does not call Register or OnAdd.
        /// </summary>
        public void Init()
        {
            if (inited)
                return;

            List<Ability> ab_temp = new List<Ability>();
            foreach (Transform child in transform)
            {
                Ability ab = child.GetComponent<Ability>();
                if (ab == null)
                    continue;

                ab.Me = Piece;
                ab_temp.Add(ab);
            }

            // Replaces the serialized list, so entries that are not on a child object are dropped.
            ab = ab_temp;
            
            inited = true;
        }
        
        /// <summary>
        /// Creates an ability of type T by its class name, applies only the arguments that were
        /// given, then hands it to the other Add.
        /// </summary>
        public Ability Add<T>(int? parameterX = null, int? parameterY = null, int? parameterZ = null, bool? temporary = null, IAbilitySource source = null) where T : Ability
        {
            string abName = typeof(T).Name;
            Ability ability = Ability.CreateAbility(abName, transform);
            if (parameterX != null) ability.ParameterX = (int)parameterX;
            if (parameterY != null) ability.ParameterY = (int)parameterY;
            if (parameterZ != null) ability.ParameterZ = (int)parameterZ;
            if (temporary != null) ability.Temporary = (bool)temporary;
            if (source != null) ability.Created_by = source;

            return Add(ability, parameterX, parameterY, parameterZ, temporary, source);
        }

        /// <summary>
        /// Adds an ability and returns the instance now owned by this piece, or null if any step
        /// throws.
        /// </summary>
        public Ability Add(Ability a, int? parameterX = null, int? parameterY = null, int? parameterZ = null, bool? temporary = null, IAbilitySource source = null)
        {
            try
            {
                // An ability parented elsewhere is cloned under this transform, so the original
                // object stays where it is and the clone is what gets added.
                if (a.transform.parent != transform)
                {
                    a = Instantiate(a, transform);
                }
                Q.print($"{Piece.Name_Depend_On_Language}({Piece.X},{Piece.Y})" + "得到了<" + $"{a.NaiveDescription}>");

                // Order matters: the owner is set before Register and OnAdd run, so both see this
                // piece.
                ab.Add(a);

                //设置能力父级
                a.transform.SetParent(transform);
                
                //设定能力属于谁
                a.Me = Piece;
                
                //能力启用
                a.Register();
                
                //添加后触发事件
                a.OnAdd();
                return a;
            }
            catch (Exception e)
            {
                // Steps finished before the throw, such as adding to the list, are not undone; the
                // caller gets null.
                Q.print("添加技能时发生了错误", Q.PrintType.Error);

                try
                {
                    string erMessage = string.Empty;

                    erMessage += "尝试添加的技能:" + a;

                    Q.print(erMessage, Q.PrintType.Error);
                }
                catch
                {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return null;
            }
        }

        /// <summary>
        /// True if any ability is of type T or a type derived from it.
        /// </summary>
        public bool Exist<T>() where T : Ability
        {
            return ab.Exists(a => a is T);
        }

        /// <summary>
        /// Null or UnRemovable abilities give false with no hook called; otherwise hooks run first
        /// and List.Remove decides the result, false if the ability was not listed.
        /// </summary>
        public bool Remove(Ability a)
        {
            try
            {
                if (a == null || a.UnRemovable)
                    return false;

                Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y})" + $"的技能<{a.AbilityName}> 被移除");
                a.OnRemove();       //移除前触发事件
                a.Disregister();    //注销技能
                return ab.Remove(a);
            }
            catch (Exception e)
            {
                Q.print("移除技能时发生了错误", Q.PrintType.Error);

                try
                {
                    string erMessage = string.Empty;
                    erMessage += "尝试移除的技能:" + a.GetType().Name;
                    Q.print(erMessage, Q.PrintType.Error);
                }
                catch
                {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
                return false;
            }
        }

        //移除临时技能
        public void RemoveTmp()
        {
            try
            {
                // Iterates a copy because Remove deletes from the list being looped over.
                foreach (var a in new List<Ability>(ab))
                {
                    if (a.Temporary)
                    {
                        Remove(a);
                    }
                }
            }
            catch (Exception e)
            {
                Q.print("移除临时技能时发生了错误", Q.PrintType.Error);
                Q.print(e, Q.PrintType.Error);
            }
        }

        public void RemoveAll<T>() where T : Ability
        {
            try
            {
                // Hooks run inside the RemoveAll predicate, so each matching removable ability
                // gets OnRemove and Disregister just before it leaves the list.
                ab.RemoveAll(a =>
                {
                    bool flag = a is T && !a.UnRemovable;
                    if (flag)
                    {
                        a.OnRemove();
                        a.Disregister();
                    }
                    return flag;
                });
            }
            catch (Exception e)
            {
                Q.print("移除多个技能时发生了错误", Q.PrintType.Error);

                try
                {
                    string erMessage = string.Empty;
                    erMessage += "尝试移除的技能:" + typeof(T) + "\n";
                    Q.print(erMessage, Q.PrintType.Error);
                }
                catch
                {
                    Q.print("获取错误信息失败", Q.PrintType.Error);
                }
                Q.print(e, Q.PrintType.Error);
            }

        }

        public void RemoveAll(Predicate<Ability> predicate)
        {
            try
            {
                ab.RemoveAll(a => 
                {
                    bool flag = predicate(a) && !a.UnRemovable;
                    if (flag)
                    {
                        a.OnRemove();
                        a.Disregister();
                    }
                    return flag;
                });
            }
            catch (Exception e)
            {
                Q.print("移除多个技能时发生了错误", Q.PrintType.Error);
                Q.print(e, Q.PrintType.Error);
            }
        }

        /// <summary>
        /// Index 0 joins descriptions of abilities with no Created_by, index 1 those given by a
        /// source, one per line; abilities A without a source and B with one give A plus newline
        /// and B plus newline.
        /// </summary>
        public string[] Description()
        {
            string descriptions = string.Empty;
            string descriptions_temp = string.Empty;
            foreach (Ability ability in ab)
            {
                if (ability.Created_by == null)
                {
                    descriptions += ability.Description + "\n";
                }
                else
                {
                    descriptions_temp += ability.Description + "\n";
                }
            }

            return new string[] { descriptions, descriptions_temp };
        }

        /// <summary>
        /// Joins every ability's NaiveDescription, each followed by a newline; an empty list gives
        /// an empty string.
        /// </summary>
        public string NaiveDescription()
        {
            string descriptions = string.Empty;
            foreach (Ability ability in ab)
            {
                descriptions += ability.NaiveDescription + "\n";
            }

            return descriptions;
        }

        #endregion
    }
}

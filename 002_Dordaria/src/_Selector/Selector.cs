/*
 * Abstract input router for board objects. The public pointer and drag methods take any
 * ISelectableGridObject, test its runtime type and forward it to a protected overload for that
 * type. Every overload does nothing until a subclass overrides it. Current lazily finds and caches
 * one Selector in the scene, and grid, hand and arrow are the shared references that subclasses
 * act on. Subclasses must implement Init and may override Ignore to block actions.
 */
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using Dordaria.Core._Skill;
using Dordaria.Core._Spell;
using Dordaria.Core._Tile;
using Dordaria.Other;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dordaria._Selector
{
    public abstract class Selector : MonoBehaviour
    {
        /// <summary>
        /// Board, hand and arrow references that subclasses act on; Selectorver1 replaces arrow
        /// with its own instance in Start.
        /// </summary>
        public Grid grid;
        public Hand hand;
        public Arrow arrow;
        /// <summary>
        /// Public flag; Selectorver1 treats true as a reason to ignore drag input.
        /// </summary>
        public bool waitingforcallback;
        /// <summary>
        /// Cached by Current; Unity's null check on a destroyed object makes Current search the
        /// scene again.
        /// </summary>
        static Selector current;
        public abstract void Init();
        public static Selector Current
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<Selector>();
                }
                return current;
            }
        }
        /// <summary>
        /// 几种基本的鼠标事件
        /// </summary>
        /// <param name="target"></param>
        /// <param name="eventData"></param>
        public virtual void PointerDown(ISelectableGridObject target,PointerEventData eventData)
        {
            if(target is IDescriptable)
            PointerDown(target as IDescriptable,eventData);
        }
        public virtual void PointerUp(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is IDescriptable)
                PointerUp(target as IDescriptable, eventData);
        }
        /// <summary>
        /// Branches are tested in order, so an object matching several types reaches only the first
        /// matching overload; any other type is dropped.
        /// </summary>
        public virtual void PointerClick(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is Piece)
            {
                PointerClick(target as Piece,eventData);
            }else if(target is Tile)
            {
                PointerClick(target as Tile, eventData);
            }else if(target is Spell)
            {
                PointerClick(target as Spell, eventData);
            }else if(target is Hero)
            {
                PointerClick(target as Hero, eventData);
            }else if(target is Skill)
            {
                PointerClick(target as Skill, eventData);
            }
        }
        /// <summary>
        /// Not virtual: subclasses change hover handling only through the protected
        /// IMiniDescriptable overloads.
        /// </summary>
        public void PointerEnter(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is IMiniDescriptable)
                PointerEnter(target as IMiniDescriptable, eventData);
        }
        public void PointerExit(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is IMiniDescriptable)
                PointerExit(target as IMiniDescriptable, eventData);
        }
        /// <summary>
        /// 几种基本的拖动事件
        /// </summary>
        /// <param name="target"></param>
        /// <param name="eventData"></param>
        public void BeginDrag(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is Piece)
                BeginDrag(target as Piece, eventData);
            else if (target is Spell)
                BeginDrag(target as Spell, eventData);
            else if (target is Skill)
                BeginDrag(target as Skill, eventData);

        }
        public void Drag(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is Piece)
                Drag(target as Piece, eventData);
            else if (target is Spell)
                Drag(target as Spell, eventData);
            else if (target is Skill)
                Drag(target as Skill, eventData);

        }
        public void EndDrag(ISelectableGridObject target, PointerEventData eventData)
        {
            if (target is Piece)
                EndDrag(target as Piece, eventData);
            else if (target is Spell)
                EndDrag(target as Spell, eventData);
            else if (target is Skill)
                EndDrag(target as Skill, eventData);

        }
        /// <summary>
        /// These default handlers do nothing, so a subclass overrides just the cases it supports.
        /// </summary>
        protected virtual void BeginDrag(Spell p,PointerEventData eventData) { }
        protected virtual void Drag(Spell p, PointerEventData eventData) { }
        protected virtual void EndDrag(Spell p, PointerEventData eventData) { }

        protected virtual void BeginDrag(Piece p, PointerEventData eventData) { }
        protected virtual void Drag(Piece p, PointerEventData eventData) { }
        protected virtual void EndDrag(Piece p, PointerEventData eventData) { }

        protected virtual void BeginDrag(Skill p, PointerEventData eventData) { }
        protected virtual void Drag(Skill p, PointerEventData eventData) { }
        protected virtual void EndDrag(Skill p, PointerEventData eventData) { }

        protected virtual void PointerDown(IDescriptable target, PointerEventData eventData) { }
        protected virtual void PointerUp(IDescriptable target, PointerEventData eventData) { }
        protected virtual void PointerEnter(IMiniDescriptable target, PointerEventData eventData) { }
        protected virtual void PointerExit(IMiniDescriptable target, PointerEventData eventData) { }
        protected virtual void PointerClick(Piece target, PointerEventData eventData) { }
        protected virtual void PointerClick(Tile target, PointerEventData eventData) { }
        protected virtual void PointerClick(Spell target, PointerEventData eventData) { }
        protected virtual void PointerClick(Hero target, PointerEventData eventData) { }
        protected virtual void PointerClick(Skill target, PointerEventData eventData) { }
        /// <summary>
        /// 判定能否进行某个操作
        /// </summary>
        public virtual bool Ignore { get { return false; } }
    }
}

/*
 * Base class for game events. Each concrete event supplies its own before and after listener lists
 * through GetBefore and GetAfter, and its RealExcute decides when TriggerBefore and TriggerAfter
 * fire around the actual effect. Listeners register into those lists and are removed lazily:
 * deregistering writes null in place, so a list being walked by a trigger keeps its indices, and
 * the trigger loops drop the nulls as they reach them. GoodTimeing lets AI code ask whether this
 * event matches an ability timing for a given piece. Excute is the public entry point that the
 * event manager calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core;
using Dordaria.Core._Ability;

namespace Dordaria._GridEvent
{
    #region GridEvent基类与接口

    /// <summary>
    /// 事件基类
    /// </summary>
    public abstract class GridEvent
    {
        /// <summary>
        /// The trigger methods set this to Before or After just before calling listeners, so a
        /// listener receiving the event can tell which phase called it.
        /// </summary>
        public TriggerType triggerType;

        /// <summary>
        /// Starts true. A before-listener can clear it, and subclasses that check it then skip
        /// their effect and their after-listeners.
        /// </summary>
        public bool successful = true;

        #region 立刻计算事件
        public abstract List<IGridEventListener> GetBefore();
        public abstract List<IGridEventListener> GetAfter();
        protected abstract void RealExcute();

        /// <summary>
        /// for AI
        /// </summary>
        /// <param name="choice"></param>
        /// <param name="me"></param>
        /// <returns></returns>
        public bool GoodTimeing(Ability.Trigger_Timing choice, Piece me)
        {
            IGridEventSource opponent;
            return GoodTimeing(choice, me, out opponent);
        }
        /// <summary>
        /// Matches the event's concrete type against the timing and, for most timings, checks that
        /// the piece involved is me. For BeHurt the damage source is returned through opponent, and
        /// for Resonate the skill or spell is; other timings leave opponent null. Turn_Start and
        /// Turn_End match for any piece, and an unlisted timing throws.
        /// </summary>
        public bool GoodTimeing(Ability.Trigger_Timing choice, Piece me, out IGridEventSource opponent)
        {
            opponent = null;
            switch (choice)
            {
                case Ability.Trigger_Timing.BattleCry:
                    return this is GridEvent_Piece_Enter_Grid && (this as GridEvent_Piece_Enter_Grid).ThePiece == me;
                case Ability.Trigger_Timing.LastWord:
                    return this is GridEvent_Death && (this as GridEvent_Death).Victim == me;
                case Ability.Trigger_Timing.Focus:
                    return this is GridEvent_Focus && (this as GridEvent_Focus).ThePiece == me;
                case Ability.Trigger_Timing.Recover:
                    return this is GridEvent_Recover && (this as GridEvent_Recover).ThePiece == me;
                case Ability.Trigger_Timing.BeHurt:
                    {
                        var x = this as GridEvent_Damage;
                        if (x != null)
                        {
                            opponent = x.source;
                            return x.Victim == me;
                        }
                        else
                            return false;
                    }
                case Ability.Trigger_Timing.Resonate:
                    {
                        var x = this as GridEvent_Use_Skill;
                        if (x != null)
                        {
                            opponent = x.TheSkill;
                            // Resonate matches any skill or spell used by me's side, not only
                            // those of me itself.
                            return x.Side == me.Side;
                        }
                        else
                        {
                            var y = this as GridEvent_Cast_Spell;
                            if (y != null)
                            {
                                opponent = y.TheSpell;
                                return y.Side == me.Side;
                            }
                        }
                        return false;
                    }
                case Ability.Trigger_Timing.Turn_Start:
                    return this is GridEvent_Battle_Phase_Start;
                case Ability.Trigger_Timing.Turn_End:
                    return this is GridEvent_After_Battle_Phase_End;
                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Each access calls GetBefore or GetAfter again. The subclasses in GridEvents return
        /// static lists, so every instance of one event type shares a single listener list.
        /// </summary>
        protected List<IGridEventListener> LBefore { get { return GetBefore(); } }
        protected List<IGridEventListener> LAfter { get { return GetAfter(); } }

        //用于 注册,撤销 before after 的 Trigger 方法  
        //自定义GridEvent需要GetBefore,GetAfter
        public virtual void RegisterBefore(IGridEventListener l)
        {
            LBefore.Add(l);
        }

        public virtual void DisregisterBefore(IGridEventListener l)
        {
            // Only the first matching entry is nulled, so a listener registered twice is still
            // called once more. Nulling instead of removing keeps indices stable if this runs
            // during a trigger loop over the same list.
            int index = LBefore.FindIndex(x => x == l);
            if (index >= 0)
                LBefore[index] = null;
        }

        public virtual void RegisterAfter(IGridEventListener l)
        {
            LAfter.Add(l);
        }

        public virtual void DisregisterAfter(IGridEventListener l)
        {
            int index = LAfter.FindIndex(x => x == l);
            if (index >= 0)
                LAfter[index] = null;
        }


        /// <summary>
        /// Removes null entries at i before calling the listener. If nulls run to the end of the
        /// list, the loop ends there. A listener that throws is logged and the rest still run;
        /// Game_Over goes on to the caller.
        /// </summary>
        protected virtual void TriggerBefore()
        {
            triggerType = TriggerType.Before;
            // Count is read again on each pass, so a listener appended during the loop is also
            // called in this same pass.
            for (int i = 0; i < LBefore.Count; i++)
            {
                while (i < LBefore.Count && LBefore[i] == null)
                {
                    LBefore.RemoveAt(i);
                }
                if (i >= LBefore.Count)
                    break;
                try
                {
                    LBefore[i].BeforeEvent(this);
                }
                catch (Game_Over) { throw; }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        protected virtual void TriggerAfter()
        {
            triggerType = TriggerType.After;
            // Mirrors TriggerBefore for after-listeners. Nulls are removed as they are reached,
            // listeners added during the loop still run, ordinary exceptions are logged, and
            // Game_Over propagates.
            for (int i = 0; i < LAfter.Count; ++i)
            {
                while (i < LAfter.Count && LAfter[i] == null)
                {
                    LAfter.RemoveAt(i);
                }
                if (i >= LAfter.Count)
                    break;
                try
                {
                    LAfter[i].AfterEvent(this);
                }
                catch (Game_Over) { throw; }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }

        }

        #endregion

        /// <summary>
        /// Public wrapper that lets callers run an event without reaching the protected RealExcute.
        /// </summary>
        public void Excute()
        {

            RealExcute();
        }

    }


    #endregion
}

/*
 * Configurable ability that, when its trigger timing matches, picks target pieces and queues one
 * kind of grid event against each of them. Excute chooses targets in one of two ways: from a
 * battle-cry pick when a piece enters the grid, or from a range scan narrowed by an optional
 * Piece_Judgement. It then emits damage, death, return-to-storage, add-ability or heal events.
 * AfterEvent wraps a matching event in a GridEvent_Apply_Ability. GetBattleCryTarget and
 * Require_Battle_Cry_Target tell the placement step which pieces may be picked. Description builds
 * card text from the same settings unless the base class supplies one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._Selector;
using Dordaria.Core.ShortCut;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;
using CustomPrint;

namespace Dordaria.Core._Ability
{
    public class Hunt : Ability
    {
        /// <summary>
        /// Checked against the incoming event by both AfterEvent and Excute, and passed to the base
        /// helpers in Register and Disregister.
        /// </summary>
        [SerializeField]
        Trigger_Timing timing;
        /// <summary>
        /// Selected and self only resolve targets on a GridEvent_Piece_Enter_Grid. For any other
        /// event they leave targets null, and Excute returns without acting.
        /// </summary>
        [SerializeField]
        Select_Type select_Type;
        /// <summary>
        /// Decides the scan shape in Excute and GetBattleCryTarget. An unlisted value makes Excute
        /// return and GetBattleCryTarget throw.
        /// </summary>
        [SerializeField]
        Effect_Range effect_Range;
        /// <summary>
        /// Gates the judgement filter in Excute only; GetBattleCryTarget filters through judgement
        /// regardless of this flag.
        /// </summary>
        [SerializeField]
        bool hasCondition;

        [SerializeField]
        Piece_Judgement judgement = new Piece_Judgement();
        [SerializeField]
        Action_To_Piece action;

        /// <summary>
        /// Damage amount for the Damage action and amount restored for the Heal action.
        /// </summary>
        [SerializeField]
        int value;
        /// <summary>
        /// Sent as AddDamage on each damage event, and shown as "+value2" in the description when
        /// non-zero.
        /// </summary>
        [SerializeField]
        int value2;
        /// <summary>
        /// The same list instance is handed to every damage event this ability queues.
        /// </summary>
        [SerializeField]
        List<DamageType> damageTypes = new List<DamageType>();
        /// <summary>
        /// Templates only: each queued add-ability event receives its own Instantiate clone.
        /// </summary>
        [SerializeField]
        List<Ability> ab_to_add = new List<Ability>();

        /// <summary>
        /// Looked up against Me's side, not the target's, when pieces are returned.
        /// </summary>
        [SerializeField]
        Storage storage;

        /// <summary>
        /// Selects which event Excute queues for every chosen target.
        /// </summary>
        [SerializeField]
        enum Action_To_Piece {
            Damage,
            Kill,
            ReturnTo,
            Add_Ability,
            Heal,
        }

        /// <summary>
        /// Runs in three stages: a timing gate, target selection that ends at the END label, and
        /// event emission. Selected and self jump straight to END on a piece-enter event; every
        /// other path builds candidates from effect_Range.
        /// </summary>
        public override void Excute(GridEvent e)
        {
            //判断条件是否满足
            if (!e.GoodTimeing(timing, Me))
            {
                return;
            }

            //打印
            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");

            /*------选择目标------*/
            List<Piece> candidates = null;
            List<Piece> targets = null;

            GridEvent_Piece_Enter_Grid enter_ev = e as GridEvent_Piece_Enter_Grid;
            //战吼指定目标方式
            if (enter_ev != null)
            {
                switch (select_Type)
                {
                    case Select_Type.Selected:
                        // The battle-cry target may be a selectable object that is not a Piece.
                        // The cast then yields null, targets stays null and END returns.
                        Piece p = enter_ev.BattleCry_Target as Piece;
                        if (p != null)
                        {
                            targets = new List<Piece>();
                            targets.Add(enter_ev.BattleCry_Target as Piece);
                        }
                        goto END;
                    case Select_Type.self:
                        targets = new List<Piece>();
                        targets.Add(Me);
                        goto END;
                }
            }
            switch (effect_Range)
            {
                case Effect_Range.near:
                    candidates = Me.SelectPiece(Attacktypes.square);
                    break;
                case Effect_Range.attack_range:
                    candidates = Me.SelectPiece(Attacktypes.square, true, true);
                    break;
                case Effect_Range.whole_map:
                    candidates = Me.SelectPiece(Attacktypes.wholemap);
                    break;
                default:
                    return;
            }

            //获取满足条件的目标
            if (hasCondition)
            {
                // RemoveAll changes candidates while it runs, so the judgement gets this copy and
                // sees the full unfiltered set for every piece it tests.
                List<Piece> targetscpy = new List<Piece>(candidates);
                candidates.RemoveAll(p => !judgement.Match(p, Me, targetscpy, ParameterX, parameterY, ParameterZ));
            }
            // An empty scan, or a filter that removed everything, leaves nothing to act on.
            if (candidates.Count == 0)
            {
                return;
            }

            switch (select_Type)
            {
                // A manual pick outside a battle cry leaves targets null, so END returns.
                case Select_Type.Selected:
                    break;
                case Select_Type.Random:
                    // Example: Next() returns 17 and three candidates remain; 17 % 3 = 2, so the
                    // third candidate is chosen.
                    targets =new List<Piece>() { candidates[Rand.Current.Next() % candidates.Count] };
                    break;
                case Select_Type.All:
                    // Uses the filtered list itself rather than a copy.
                    targets = candidates;
                    break;

            }
            // Both selection paths join here, and any path that produced no target stops before an
            // event is queued.
            END:
            if (targets == null || targets.Count == 0)
            {
                return;
            }
            /*------// 选择目标------*/

            /*-----放出事件------*/
            switch (action)
                    {
                case Action_To_Piece.Damage:
                    foreach (Piece target in targets)
                    {
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Damage()
                        {
                            Damage = value,
                            Victim = target,
                            source = this,
                            Damage_Types = damageTypes,
                            AddDamage = value2,
                        });
                    }
                    break;
                case Action_To_Piece.Kill:
                    foreach (Piece target in targets)
                    {
                        // The visual is queued next to the death event; Performe clears
                        // Performance.Performing when its 0.8 s wait ends.
                        Performance.Adds(Performe(target.transform));
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Death()
                        {
                            Victim = target,source = this, LastWord = 1
                        });
                    }
                    break;
                case Action_To_Piece.ReturnTo:
                    foreach (Piece target in targets)
                    {
                        // The destination is the storage on this ability's owner side, so an enemy
                        // target is sent into Me's storage.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Return_To_Storage()
                        {
                            ThePiece = target,
                            TheStorage = Grid.Current[storage, this.Me.Side]
                        });
                    }
                    break;
                case Action_To_Piece.Add_Ability:
                    foreach (Piece target in targets)
                    {
                        foreach (var ab in ab_to_add)
                        {
                            // Every target gets one event per template. Two targets and three
                            // templates queue six events, each carrying a fresh clone rather than
                            // the template asset.
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Ability>()
                            {
                                ThePiece = target,
                                source = this,
                                ability_type = Instantiate(ab)
                            });
                        }
                    }
                    break;
                case Action_To_Piece.Heal:
                    foreach (Piece target in targets)
                    {
                        // Heal reuses value, the same field the Damage action uses.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Heal()
                        {
                            Target = target,
                            source = this,
                            Value = value
                        });
                    }
                    break;
            }

            /*-----// 放出事件------*/
        }

        /// <summary>
        /// When the base Description is empty, builds the text from timing, selection, range,
        /// condition and action in that order.
        /// </summary>
        public override string Description
        {
            get
            {
                if (base.Description != string.Empty)
                {
                    return base.Description;
                }
                string str = string.Empty;
                str += Str(timing).Value;
                str += Ope_Short.Str(select_Type).Value;
                
                // self has no range or condition to describe.
                if (select_Type != Select_Type.self)
                {
                    str += Ope_Short.Str(effect_Range).Value;
                    if (hasCondition)
                    {
                        str += judgement.ToString();
                    }

                }
                str += new Multiple_Language_String(",", "hand").Value;
                switch (action)
                {
                    case Action_To_Piece.Damage:
                        str += new Multiple_Language_String("对其造成", "hand").Value;
                        str += value;
                        // Example: value 3 and value2 2 produce "3+2" ahead of the damage-type
                        // names.
                        if (value2 != 0)
                        {
                            str += "+" + value2;
                        }
                        foreach (DamageType dt in damageTypes)
                        {
                            str += Ope_Short.Str(dt);
                        }
                        str += new Multiple_Language_String("伤害", "hand").Value;
                        break;
                    case Action_To_Piece.Kill:
                        str += new Multiple_Language_String("将其消灭", "hand").Value;
                        break;
                    case Action_To_Piece.ReturnTo:
                        str = str + new Multiple_Language_String("令其进入", "hand").Value + Ope_Short.Str(storage).Value;
                        // Strips a "%damage" placeholder the assembled parts may contain; only
                        // this branch does so.
                        str = str.Replace("%damage",string.Empty);
                        break;
                    case Action_To_Piece.Add_Ability:
                        str += new Multiple_Language_String("令其得到", "hand").Value;
                        foreach (var a in ab_to_add)
                        {
                            // Null template slots are left out of the text.
                            if(a != null)
                            {
                                str = str + "[" + a.AbilityName + "]";
                            }
                        }
                        break;
                    case Action_To_Piece.Heal:
                        str += new Multiple_Language_String("令其回复", "hand").Value;
                        str += value;
                        str += new Multiple_Language_String("点生命值", "hand").Value;
                        break;
                }

                return str;
            }
        }

        /// <summary>
        /// Does not act directly: it queues a GridEvent_Apply_Ability carrying the matching event.
        /// Excute checks timing again against whatever event it is given.
        /// </summary>
        public override void AfterEvent(GridEvent e)
        {
            if (e.GoodTimeing(timing, Me))
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability() {
                    TheAbility = this,
                   Parameter_event = e
                });
            }

        }

        /// <summary>
        /// Hooks the ability up through the base helper for this timing; Disregister undoes it with
        /// the same value.
        /// </summary>
        public override void Register()
        {
            QuickRegister(timing);
        }

        public override void Disregister()
        {
            QuickDisegister(timing);
        }

        /// <summary>
        /// Lists the pieces a player may pick for a Selected battle cry. The scan starts from
        /// current_coordinate rather than from Me's X and Y.
        /// </summary>
        public override List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            if (select_Type == Select_Type.Selected)
            {
                List<ISelectableGridObject> ret = new List<ISelectableGridObject>();

                Attacktypes types;
                switch (effect_Range)
                {
                    case Effect_Range.near:
                        types = Attacktypes.square;
                        break;
                    case Effect_Range.attack_range:
                        // Uses the piece's own attack shape here, whereas Excute scans
                        // attack_range as a square with two extra flags.
                        types = Me.Attack_Type;
                        break;
                    case Effect_Range.whole_map:
                        types = Attacktypes.wholemap;
                        break;
                    default:
                        throw new Exception();
                }
                List<Piece> candidates = Piece.Calculateattackrange(types, current_coordinate.x, current_coordinate.y);
                foreach (var p in candidates)
                {
                    // The judgement applies here even when hasCondition is false.
                    if (judgement.Match(p, Me, candidates, parameterX, ParameterY, ParameterZ))
                    {
                        ret.Add(p);
                    }
                }
                return ret;

            }
            // Any select type other than Selected throws, so callers need
            // Require_Battle_Cry_Target to be true before calling.
            throw new Exception();
        }


        /// <summary>
        /// True only for Selected, which is the only case GetBattleCryTarget accepts.
        /// </summary>
        public override bool Require_Battle_Cry_Target
        {
            get
            {
                if (select_Type != Select_Type.Selected)
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Coroutine for the Kill visual. It dims the screen, plays the particle at the target for
        /// 0.8 s, restores the screen, clears Performance.Performing, and destroys the particle
        /// object 30 s later.
        /// </summary>
        private IEnumerator Performe(Transform trs)
        {
            var darkenscreen = Darkenscreen.Instance;
            // 灰屏
            darkenscreen.Darken(0.1f);
            // 播放动画
            var obj = Instantiate(particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0f, 0f);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.8f);
            // 屏幕恢复
            darkenscreen.Lighted();
            Performance.Performing = false;

            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30f));
            yield return null;
        }



    }
}

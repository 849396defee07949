/*
 * Damage_Ajust is a data-driven ability that reacts to GridEvent_Damage through serialized lists
 * of conditions and actions. Register hooks both phases of the damage event. BeforeEvent runs an
 * apply event at once when a Modify_Damage or Add_Damage action exists and all conditions pass.
 * AfterEvent queues one when an Add_Effect, New_Damage or Death action exists and all conditions
 * pass. Excute checks the conditions again, then runs each action whose phase matches the event's
 * triggerType against the victim or the source piece.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
    namespace _Ability {
        using CustomPrint;
        using _GridEvent;

        public class Damage_Ajust : Ability {
            // 伤害调整的类
            [UnityEngine.SerializeField] private bool Has_General_Condition; // 暂时没枚举完毕The_Grid已经被废弃，Grid不能提供是否处于场上的判断，暂时使用Has_General_Condition替代
            /// <summary>
            /// A single test on a damage event. It picks the victim or the source, then either
            /// checks the kind of that object or runs a Piece_Judgement against it.
            /// </summary>
            [Serializable] public class Condition {
                public enum Interested_Target {
                    Victim,
                    Source
                }
                public enum Target_Test {
                    Is,
                    match
                }
                public enum Is_Test {
                    me,
                    piece,
                    spell,
                    skill,
                    tile
                }
                public Interested_Target target;
                public Target_Test target_Test;
                public Is_Test is_Test;
                public Piece_Judgement judgement = new Piece_Judgement();
                /// <summary>
                /// Returns true only when the chosen test passes. For example, with target Source,
                /// target_Test Is and is_Test spell, it is true only when the damage came from a
                /// _Spell.Spell.
                /// </summary>
                public bool Match(GridEvent_Damage ev, Piece me_ref) {
                    _GridEvent.IDamageSource tested;
                    switch (target) {
                        case Interested_Target.Victim: tested = ev.Victim; break;
                        case Interested_Target.Source: tested = ev.source; break;
                        default: return false;
                    }
                    switch(target_Test) {
                        case Target_Test.Is: 
                            switch (is_Test) {
                                case Is_Test.me: 
                                    // The me case compares the tested object with the owner piece
                                    // passed in as me_ref.
                                    return tested.Equals(me_ref);
                                case Is_Test.piece: 
                                    return tested is Piece;
                                case Is_Test.spell: 
                                    return tested is _Spell.Spell;
                                case Is_Test.skill: 
                                    return tested is _Skill.Skill;
                                case Is_Test.tile: 
                                    return tested is _Tile.Tile;
                                default: 
                                    return false;
                            }
                            
                        case Target_Test.match:
                            // For a match test, a source that is not a Piece reaches the judgement
                            // as null through the as cast.
                            return judgement.Match(tested as Piece, me_ref); 
                        default: 
                            return false;
                    }
                }
            }
            /// <summary>
            /// One effect to apply when the conditions hold. value is the damage change or the new
            /// damage amount, damageTypes is a mask turned into damage types for New_Damage, and
            /// effect is the ability template that Add_Effect copies.
            /// </summary>
            [Serializable] public class Action {
                public enum Action_To_Do {
                    Modify_Damage, 
                    Add_Effect,
                    Add_Damage,
                    New_Damage,
                    Death,
                }
                public Action_To_Do action;
                public int value;
                public int damageTypes;
                public Condition.Interested_Target target;
                public Ability effect; 
                public int lastword = 1;
            }
            /// <summary>
            /// The side test used only when Has_General_Condition is set.
            /// </summary>
            [SerializeField] Grid.Grid_Judgement grid_Judgement = new Grid.Grid_Judgement();
            /// <summary>
            /// Every entry must match. An empty list leaves the conditions passing.
            /// </summary>
            [SerializeField] List<Condition> conditions = new List<Condition>();
            [SerializeField] //不生效的例子：敌方一次攻击对 《自己 和 别人》 造成伤害
            List<Action> actions = new List<Action>();
            
            public Damage_Ajust() {
            }

            /// <summary>
            /// Both hooks are needed because the before actions change the event's numbers while
            /// the after actions spawn follow-up events.
            /// </summary>
            public override void Register() {
                _GridEvent.GridEvent_Damage.instance.RegisterBefore(this);
                _GridEvent.GridEvent_Damage.instance.RegisterAfter(this);
            }

            public override void Disregister() {
                _GridEvent.GridEvent_Damage.instance.DisregisterBefore(this);
                _GridEvent.GridEvent_Damage.instance.DisregisterAfter(this);
            }

            public override void AfterEvent(_GridEvent.GridEvent e) {
                GridEvent_Damage de = e as GridEvent_Damage;
                // The event's own triggerType must say After, so this code works only in the after
                // phase.
                if (de != null && de.triggerType == _GridEvent.TriggerType.After) {
                    // 测试action列表中是否有二次添加的技能
                    if (actions.Exists(s => s.action == Action.Action_To_Do.Add_Effect || s.action == Action.Action_To_Do.Death || s.action == Action.Action_To_Do.New_Damage)) {
                        // 这样做减少了计算量，但也就没有了现在的灵活性和拓展性
                        // Test if pesenting
                        bool tested_general = true;
                        // The &= keeps evaluating every condition but leaves the result false once
                        // any of them fails.
                        if(Has_General_Condition) {
                            tested_general &= grid_Judgement.Match(Me.Side);
                        }
                        foreach (var condition in conditions) {
                            tested_general &= condition.Match(de, Me);
                        }
                        if (tested_general) {
                            GridEventManager geManger = GridEventManager.instance;
                            GridEvent_Apply_Ability applyAbility = new GridEvent_Apply_Ability();
                            applyAbility.TheAbility = this;
                            applyAbility.Parameter_event = e;
                            // Follow-up effects are queued, so they resolve after the current
                            // damage event finishes.
                            geManger.EnQueueEvent(applyAbility);
                        }
                    }
                }
            }
            public override void BeforeEvent(_GridEvent.GridEvent e) { 
                GridEvent_Damage de = e as GridEvent_Damage;
                // The event's triggerType must say Before here, mirroring the after-phase check.
                if (de != null && de.triggerType == _GridEvent.TriggerType.Before) {
                    // 测试action列表中是否有前置的技能
                    if (actions.Exists(s => s.action == Action.Action_To_Do.Modify_Damage || s.action == Action.Action_To_Do.Add_Damage)) {
                        // 这样做减少了计算量，但也就没有了现在的灵活性和拓展性
                        // Test if pesenting
                        bool tested_general = true;
                        if(Has_General_Condition) {
                            tested_general &= grid_Judgement.Match(Me.Side);
                        }
                        foreach (var condition in conditions) {
                            tested_general &= condition.Match(de, Me);
                        }
                        if (tested_general) {
                            // 由于都是一次性的，所以就直接调用啦XD
                            GridEvent_Apply_Ability applyAbility = new GridEvent_Apply_Ability();
                            applyAbility.TheAbility = this;
                            applyAbility.Parameter_event = e;
                            // The apply event runs immediately so that Damage and AddDamage are
                            // changed before the damage is dealt.
                            applyAbility.Excute();
                        }
                    }
                }
            }

            /// <summary>
            /// Excute checks the conditions again because a queued apply event may run after the
            /// board has changed. It then runs each action whose phase matches the event.
            /// </summary>
            public override void Excute(_GridEvent.GridEvent e) {
                GridEvent_Damage de = e as GridEvent_Damage;
                if (de != null) {
                    // 结算伤害详情
                    CustomPrint.Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');//begin__________________________test only
                    // Test if pesenting
                    bool tested_general = true;
                    if(Has_General_Condition) {
                        tested_general &= grid_Judgement.Match(Me.Side);
                    }
                    foreach (var condition in conditions) {
                        tested_general &= condition.Match(de, Me);
                    }
                    if (tested_general) {
                        CustomPrint.Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');//begin__________________________test only
                        foreach (var action in actions) {
                            switch (action.action) {
                                // These cases skip actions from the other phase. Modify_Damage and
                                // Add_Damage run only before the damage, and the other three only
                                // after it. For example, with actions [Modify_Damage +2,
                                // New_Damage 3], the before pass adds 2 to Damage and the after
                                // pass queues a new 3-damage event.
                                case Action.Action_To_Do.Modify_Damage: if(de.triggerType != _GridEvent.TriggerType.Before) continue; break;
                                case Action.Action_To_Do.Add_Effect: if(de.triggerType != _GridEvent.TriggerType.After) continue;  break;
                                case Action.Action_To_Do.Add_Damage: if(de.triggerType != _GridEvent.TriggerType.Before)  continue;  break;
                                case Action.Action_To_Do.New_Damage: if(de.triggerType != _GridEvent.TriggerType.After)  continue;  break;
                                case Action.Action_To_Do.Death:      if(de.triggerType != _GridEvent.TriggerType.After)  continue;  break;
                                default:  break;
                            }
                            Piece targetPiece = null;
                            switch (action.target) {
                                case Condition.Interested_Target.Victim: targetPiece = de.Victim; break;
                                // A source that is not a Piece gives a null target here.
                                case Condition.Interested_Target.Source: targetPiece = (de.source as Piece); break;
                                default: break;
                            }
                            // A null target, such as a source that is not a Piece, skips only
                            // this action; the actions after it still run.
                            if (targetPiece == null) {
                                continue;
                            }
                            // 添加技能
                            switch (action.action) {
                                // Modify_Damage and Add_Damage write to two different fields on
                                // the event, Damage and AddDamage. A negative value lowers the
                                // amount.
                                case Action.Action_To_Do.Modify_Damage: de.Damage += action.value; break;
                                case Action.Action_To_Do.Add_Effect: 
                                    GridEventManager.instance.EnQueueEvent(
                                        new GridEvent_Add_Ability<Ability>(){
                                            ThePiece = targetPiece,
                                            source = this,
                                            ability_type = Instantiate(action.effect)
                                        }
                                    );
                                
                                    break;
                                case Action.Action_To_Do.Add_Damage: de.AddDamage += action.value; break;
                                case Action.Action_To_Do.New_Damage: 
                                    // The new damage names this ability as its source, not a
                                    // piece. A condition that tests for a Piece source will not
                                    // match it.
                                    GridEventManager.instance.EnQueueEvent(
                                        new GridEvent_Damage() {
                                            Victim = targetPiece,
                                            source = this,
                                            Damage = action.value,
                                            Damage_Types = GridEvent_Damage.Mask_To_DamageType(action.damageTypes),
                                        }
                                    );
                                    break;
                                // The Death action always sets LastWord to 1 on the queued death
                                // event.
                                case Action.Action_To_Do.Death: 
                                    GridEventManager.instance.EnQueueEvent(
                                        new GridEvent_Death() {
                                            Victim = targetPiece,
                                            source = this,
                                            LastWord = 1,
                                        }
                                    );
                                    break;
                                default:    break;
                            }
                        }
                    }
                }
            }
            
        }
                
    }
}

/*
 * Turns damage types gathered from targeted pieces into a random spell card. Each cast adds the
 * target's Damage_type entries to damageTypesPool, and every Mapping whose units are all met by
 * that tally becomes a candidate. One candidate is picked with Rand.Current, created for Me, and
 * queued into Me's hand by a transfer with no departure storage.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CustomPrint;
using Dordaria.Core._Spell;
using Dordaria._Selector;

namespace Dordaria.Core._Skill
{
    public class Combination : Skill
    {
        [HideInInspector]
        public List<Mapping> map = new List<Mapping>();
        /// <summary>
        /// A running tally per damage type that persists across casts; nothing in this class resets
        /// it or subtracts from it when a spell is made.
        /// </summary>
        Dictionary<_GridEvent.DamageType, int> damageTypesPool = new Dictionary<_GridEvent.DamageType, int>();

        [Serializable]
        public class Mapping
        {
            public List<Unit> units;
            public Spell spell;
        }
        [Serializable]
        public class Unit
        {
            public _GridEvent.DamageType damageType;
            public int count;
        }
        public override void Excute(_GridEvent.GridEvent e)
        {
            if(e is _GridEvent.GridEvent_Use_Skill)
            {
                var E = e as _GridEvent.GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Piece target = E.target as Piece;
                    Q.print("玩家" + E.Side + " 对 " + target.X + "," + target.Y + ")施放<" + Skill_Name_Depend_On_Language + ">");

                    // Each entry counts once, so a type listed twice on one piece adds 2.
                    foreach (var item in target.Damage_type)
                    {
                        if(damageTypesPool.ContainsKey(item))
                        {
                            damageTypesPool[item] += 1;
                        }
                        else
                        {
                            damageTypesPool.Add(item, 1);
                        }
                    }
                    List<Spell> candidates = new List<Spell>();
                    foreach (var item in map)
                    {
                        bool judge = true;
                        foreach (var unit in item.units)
                        {
                            int have;
                            // A type missing from the pool leaves have at 0. For example, with
                            // pool {fire:2}, a mapping needing fire 2 and another type 1 fails on
                            // the second unit. A unit with count 0, or a mapping with no units,
                            // always qualifies.
                            damageTypesPool.TryGetValue(unit.damageType, out have);
                            if (have < unit.count)
                            {
                                judge = false;
                                break;
                            }
                        }
                        if(judge)
                        {
                            candidates.Add(item.spell);
                        }
                    }
                    if (candidates.Count != 0)
                    {
                        // Picks the candidate at Next() modulo the candidate count. With no
                        // qualifying mapping nothing is created.
                        var created = Spell.Create_Spell(candidates[Rand.Current.Next() % candidates.Count].CardName, Me.Side);
                        _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Transfer_Storage() { TheCard = created, Depart = null, Destination = Grid.Current.GetHand_By_Side(Me.Side) });
                    }
                    
                }
            }
            
        }
    }
}

/*
 * A skill whose cost drops by one for each of Me's pieces on the grid. When cast, it gives each of
 * those pieces temporary attack and HP buffs of intParameters[0].
 */
using UnityEngine;
using UnityEngine.Serialization;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria._Selector;

namespace Dordaria.Core._Skill
{
    public class Handlestrings : Skill
    {
        public override int Cost
        {
            get
            {
                // With base cost 5 and 3 own pieces the cost is 2; with 7 pieces it would be -2
                // and is clamped to 0.
                int k = base.Cost - Grid.Current[x =>x.Side == Me.Side].Count;
                if (k <= 0)
                    k = 0;
                return k;
            }
        }
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Q.print("玩家" + E.Side +"发动<" + Skill_Name_Depend_On_Language + ">");
                    
                    // Queues two events per piece, attack buff first then HP buff, both temporary
                    // and both sourced to this skill.
                    foreach (var item in Grid.Current[x => x.Side == Me.Side])
                    {
                        _GridEvent.GridEventManager g = _GridEvent.GridEventManager.instance;
                        var a = new _GridEvent.GridEvent_Add_Ability<Buff_AttackUP>();
                        a.ThePiece = item;
                        // intParameters needs at least one element; the same value is used for
                        // both buffs.
                        a.parameterX = intParameters[0];
                        a.temporary = true;
                        a.source = this;
                        g.EnQueueEvent(a);

                        _GridEvent.GridEventManager p = _GridEvent.GridEventManager.instance;
                        var b = new _GridEvent.GridEvent_Add_Ability<Buff_HPUP>();
                        b.ThePiece = item;
                        b.parameterX = intParameters[0];
                        b.temporary = true;
                        b.source = this;
                        p.EnQueueEvent(b);
                    }
                }

            }
        }
       
    }
}

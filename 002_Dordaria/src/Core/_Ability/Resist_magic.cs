/*
 * Lowers damage this piece takes from offensive spells and from skills by ParameterX, never below
 * zero. It hooks the damage event's before-phase. There BeforeEvent checks the same victim and
 * source conditions as Excute and runs a GridEvent_Apply_Ability for this ability and the damage
 * event immediately, so the reduction lands while that event is still pending.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria.Core._Skill;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Resist_magic : Ability
    {
        public Resist_magic() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Dge = (GridEvent_Damage)e;

                if (Dge.Victim == Me)
                {
                    // && binds tighter than ||, so this means an offensive spell, or a skill of
                    // any kind; a spell of any other type never qualifies.
                    if (Dge.source is Spell && (Dge.source as Spell).Spelltype == SpellType.Offensive || Dge.source is Skill)
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害降低了" + ParameterX + "点");
                        // Clamped at zero: damage 2 with ParameterX 3 becomes 0 rather than -1.
                        Dge.Damage = Mathf.Max(0, Dge.Damage - ParameterX);
                    }
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Dge = (GridEvent_Damage)e;

                if (Dge.Victim == Me)
                {
                    if (Dge.source is Spell && (Dge.source as Spell).Spelltype == SpellType.Offensive || Dge.source is Skill)
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                        GridEvent_Apply_Ability E = new GridEvent_Apply_Ability();
                        E.TheAbility = this;
                        E.Parameter_event = Dge;
                        E.Excute();

                    }
                }
            }
        }
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }
    }

}

/*
 * Raises the damage of hits this piece deals to victims that are already wounded. Register hooks
 * the ability into the damage event's before-phase. There BeforeEvent repeats the test from
 * Excute, logs the trigger and runs a GridEvent_Apply_Ability carrying this ability and the damage
 * event at once, without queuing it, so the bonus is applied while that event is still pending.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Reaper : Ability
    {
        public Reaper() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Dge = (GridEvent_Damage)e;
                // The HP test is strict less-than: a victim at 5 of 5 HP gets no bonus, and one at
                // 4 of 5 does.
                if (Dge.source.Equals(Me) && Dge.Victim.Current_HP < Dge.Victim.Current_Max_Hp)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害增加了" + ParameterX + "点");
                    // The bonus goes into AddDamage, not Damage, so the base damage value itself
                    // is left as it was.
                    Dge.AddDamage += ParameterX;
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Dge = (GridEvent_Damage)e;
                if (Dge.source.Equals(Me) && Dge.Victim.Current_HP < Dge.Victim.Current_Max_Hp)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                    GridEvent_Apply_Ability E = new GridEvent_Apply_Ability();
                    E.TheAbility = this;
                    E.Parameter_event = Dge;
                    E.Excute();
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

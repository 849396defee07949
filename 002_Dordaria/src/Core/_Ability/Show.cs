/*
 * Adds this piece's missing HP to every hit it deals. BeforeEvent is hooked into the damage
 * before-phase and runs a GridEvent_Apply_Ability for this ability at once; Excute then adds the
 * bonus to the damage event.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Show : Ability
    {
        public Show() : base(){}

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Ge = (GridEvent_Damage)e;
                if (Ge.source.Equals(Me))
                {
                    // Example: Current_Max_Hp 10 and Current_HP 4 add 6, while an unhurt piece
                    // adds 0. The bonus goes straight into Damage, and the log recomputes it from
                    // the same fields.
                    Ge.Damage += Me.Current_Max_Hp - Me.Current_HP;
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害增加了" + (Me.Current_Max_Hp - Me.Current_HP) + "点，变为"+Ge.Damage+"点");
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Ge = (GridEvent_Damage)e;
                if (Ge.source.Equals(Me))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                    GridEvent_Apply_Ability E = new GridEvent_Apply_Ability();
                    E.TheAbility = this;
                    E.Parameter_event = Ge;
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

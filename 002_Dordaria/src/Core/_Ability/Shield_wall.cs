/*
 * Reduces damage dealt to the allied hero by ParameterX when that damage is flagged
 * Damage_By_Rule, but only while this piece is on the grid. Excute and BeforeEvent both return
 * early when the piece is off the grid. BeforeEvent runs a GridEvent_Apply_Ability for this
 * ability and the hero-damage event immediately, so the reduction lands during the before-phase.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Shield_wall : Ability
    {
        public Shield_wall() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
                return;
            if (e is GridEvent_Hero_Damage)
            {
                GridEvent_Hero_Damage Ghdm = e as GridEvent_Hero_Damage;
                // Only a hero on this piece's own side and only rule damage qualify; other hero
                // damage passes unchanged.
                if (Ghdm.TheHero.Side == Me.Side && Ghdm.Damage_By_Rule)
                {
                    Ghdm.damage -= ParameterX;
                    // Example: damage 3 with ParameterX 5 gives -2, which is clamped to 0; the log
                    // prints the final value.
                    if (Ghdm.damage < 0)
                        Ghdm.damage = 0;
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害减为" + Ghdm.damage);
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
                return;
            if (e is GridEvent_Hero_Damage)
            {
                GridEvent_Hero_Damage Ghdm = e as GridEvent_Hero_Damage;
                if (Ghdm.TheHero.Side == Me.Side && Ghdm.Damage_By_Rule)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                    GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                    Gp.TheAbility = this;
                    Gp.Parameter_event = Ghdm;
                    Gp.Excute();
                }
            }
        }
        public override void Register()
        {
            GridEvent_Hero_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Hero_Damage.instance.DisregisterBefore(this);
        }
    }

}

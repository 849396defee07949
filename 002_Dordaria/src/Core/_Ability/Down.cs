/*
 * Reduces damage dealt to this piece by another piece by the piece's missing HP. BeforeEvent runs
 * the apply event at once, so Excute changes the damage during the damage event's before stage.
 */
using System;
using Dordaria;
using Dordaria.Core;
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Down : Ability
    {
        public Down() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = (GridEvent_Damage)e;
                if (g.Victim.Equals(Me) && g.source is Piece)
                {
                    // Example: max HP 10 and current HP 6 subtract 4. So 5 damage becomes 1, and 3
                    // damage becomes -1, which is then clamped to 0.
                    g.Damage -= Me.Current_Max_Hp - Me.Current_HP;
                    if (g.Damage < 0)
                    {
                        g.Damage = 0;
                    }
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName +">，伤害减少" + (Me.Current_Max_Hp - Me.Current_HP) + "点，变为" +g.Damage + "点");
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage g = (GridEvent_Damage)e;
                if (g.Victim.Equals(Me) && g.source is Piece)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName +">");
                    // Run directly rather than queued, so the reduction lands before the damage
                    // event resolves.
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = g }.Excute();
                }
            }
        }

        public override void Register()
        {
            // Only damage whose source is a Piece is reduced; other sources pass through
            // unchanged.
            GridEvent_Damage.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }
    }
}

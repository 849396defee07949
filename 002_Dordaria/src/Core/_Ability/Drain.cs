/*
 * Heals the owning side's hero by the damage this piece deals. AfterEvent queues an apply event
 * for each non-zero damage whose source is this piece. When that event runs, Excute queues a hero
 * heal equal to the damage. Both stages require the piece to be on the grid, so a piece that
 * leaves before the apply runs heals nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Drain : Ability
    {
        public Drain() { }

        public override void Excute(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
            {
                return;
            }

            if (e is GridEvent_Damage)
            {
                GridEvent_Damage d = e as GridEvent_Damage;
                if (d.source.Equals(Me) && d.Damage != 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName +">,恢复HP" + d.Damage);
                    // The heal amount is read from d.Damage when the apply runs; for example, a
                    // 4-damage hit heals the hero by 4. The heal's source is set to this ability.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Heal { TheHero = Grid.Current.GetHero_By_Side(Me.Side), hp = d.Damage , source = this });
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (Me.Current_Postion != CardState.Grid)
            {
                return;
            }

            if (e is GridEvent_Damage)
            {
                GridEvent_Damage d = e as GridEvent_Damage;
                if (d.source.Equals(Me) && d.Damage != 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")发动<" + AbilityName +">");
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e });
                }
            }
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Protects this piece from four outcomes: dying while its HP is still above zero, changing side,
 * and gaining the Stunned or Sleeping ability. Each of these is hooked in the before stage of its
 * event. BeforeEvent runs an apply event at once for matching cases, and Excute then sets that
 * event's successful flag to false to cancel it. The death case also requires the piece to be on
 * the grid. The other three only check that the event targets this piece.
 */
using System;
using UnityEngine;
using Dordaria;
using Dordaria.Core;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;

namespace Dordaria.Core._Ability
{
    [System.Serializable]
    public class Elite : Ability
    {
        public Elite() { }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death g = e as GridEvent_Death;
                // Death is vetoed only while Current_HP is positive, so a death with HP at zero or
                // below still goes through.
                if (Me.Current_Postion == CardState.Grid && g.Victim == Me && Me.Current_HP > 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName +">");
                    g.successful = false;
                }
            }

            // The side change is cancelled without a log line here; the trigger message comes from
            // BeforeEvent.
            if (e is GridEvent_Change_Side)
            {
                GridEvent_Change_Side g = e as GridEvent_Change_Side;
                if (g.ThePiece == Me)
                {
                    g.successful = false;
                }
            }

            // Only the Stunned and Sleeping variants of GridEvent_Add_Ability are hooked, so
            // adding any other ability is not blocked.
            if (e is GridEvent_Add_Ability<Stunned>)
            {
                GridEvent_Add_Ability<Stunned> g = e as GridEvent_Add_Ability<Stunned>;
                if (g.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    g.successful = false;
                }
            }

            if (e is GridEvent_Add_Ability<Sleeping>)
            {
                GridEvent_Add_Ability<Sleeping> g = e as GridEvent_Add_Ability<Sleeping>;
                if (g.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    g.successful = false;
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                GridEvent_Death g = e as GridEvent_Death;
                // Same checks as in Excute, so the log line and the apply happen only when the
                // veto will take effect.
                if (Me.Current_Postion == CardState.Grid && g.Victim == Me && Me.Current_HP > 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    // Runs the apply directly rather than queueing it, so the veto is set before
                    // the death event carries on.
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e }.Excute();
                }
            }

            if (e is GridEvent_Change_Side)
            {
                GridEvent_Change_Side g = e as GridEvent_Change_Side;
                if (g.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e }.Excute();
                }
            }

            if (e is GridEvent_Add_Ability<Stunned>)
            {
                GridEvent_Add_Ability<Stunned> g = e as GridEvent_Add_Ability<Stunned>;
                if (g.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e }.Excute();
                }
            }

            if (e is GridEvent_Add_Ability<Sleeping>)
            {
                GridEvent_Add_Ability<Sleeping> g = e as GridEvent_Add_Ability<Sleeping>;
                if (g.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName +">被触发");
                    new GridEvent_Apply_Ability { TheAbility = this, Parameter_event = e }.Excute();
                }
            }
        }

        /// <summary>
        /// Each hook added here has a matching removal in Disregister. Protecting another event
        /// means updating BeforeEvent, Excute and both hook lists together.
        /// </summary>
        public override void Register()
        {
            GridEvent_Death.instance.RegisterBefore(this);
            GridEvent_Change_Side.instance.RegisterBefore(this);
            GridEvent_Add_Ability<Stunned>.instance.RegisterBefore(this);
            GridEvent_Add_Ability<Sleeping>.instance.RegisterBefore(this);
        }

        public override void Disregister()
        {
            GridEvent_Death.instance.DisregisterBefore(this);
            GridEvent_Change_Side.instance.DisregisterBefore(this);
            GridEvent_Add_Ability<Stunned>.instance.DisregisterBefore(this);
            GridEvent_Add_Ability<Sleeping>.instance.DisregisterBefore(this);
        }
    }
}

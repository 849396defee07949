/*
 * Whenever a spell is cast or a skill is used while this piece is on the grid, deals ParameterX
 * damage of type parameterD to one random enemy in its square selection. AfterEvent hooks the
 * after-phase of both events and queues a GridEvent_Apply_Ability. When that runs, Excute checks
 * again that the piece is still on the grid, picks the target and queues the damage event.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
using Dordaria.Core._Skill;
namespace Dordaria.Core._Ability
{
    public class Resonate : Ability
    {
        private static System.Predicate<Piece> alg;
       
        public Resonate() : base(){}

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Cast_Spell || e is GridEvent_Use_Skill)
            {
                if (Me.Current_Postion == CardState.Grid)
                {
                    List<Piece> Pc = Me.SelectEnemys(Attacktypes.square, true, true);
                    // Only targets whose HP is below zero are dropped; a piece at exactly 0 HP
                    // stays a candidate.
                    Pc.RemoveAll((x) => { return x.Current_HP < 0; });
                    // Returning here also keeps the modulo below from dividing by zero.
                    if (Pc.Count == 0)
                    {
                        return;
                    }
                    int x1 = Rand.Current.Next();
                    // Example: Next() returning 17 with 3 candidates picks Pc[2].
                    Piece RPc = Pc[x1 % Pc.Count];
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    GridEventManager Gm = GridEventManager.instance;
                    GridEvent_Damage Gdm = new GridEvent_Damage();
                    Gdm.source = this;
                    Gdm.Victim = RPc;
                    Gdm.Damage = parameterX;
                    Gdm.Damage_Types = parameterD;
                    Gm.EnQueueEvent(Gdm);
                }
            }
        }
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Cast_Spell || e is GridEvent_Use_Skill)
            {
                if (Me.Current_Postion == CardState.Grid)
                {
                    GridEventManager Gm = GridEventManager.instance;
                    GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                    Gp.TheAbility = this;
                    Gp.Parameter_event = e;
                    // This is queued rather than run at once, which is why Excute repeats the
                    // on-grid check when the event finally runs.
                    Gm.EnQueueEvent(Gp);
                }
            }
        }
        public override void Register()
        {
            GridEvent_Cast_Spell.instance.RegisterAfter(this);
            GridEvent_Use_Skill.instance.RegisterAfter(this);
        }
        public override void Disregister()
        {
            GridEvent_Cast_Spell.instance.DisregisterAfter(this);
            GridEvent_Use_Skill.instance.DisregisterAfter(this);
        }
    }
}

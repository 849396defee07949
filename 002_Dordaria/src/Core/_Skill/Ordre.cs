/*
 * Gives a chosen on-grid piece the Taunt ability. On its own use-skill event it checks that the
 * target is a Piece on the grid, logs the cast, and queues an add-ability event for Taunt with
 * this skill as source.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;

namespace Dordaria.Core._Skill
{
    public class Ordre:Skill
    {
        public override void Excute(GridEvent e)
        {
            if(e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if(E.TheSkill == this)
                {
                    Piece target = E.target as Piece;
                    if (target == null || target.Current_Postion != CardState.Grid)
                        return;
                    Q.print("玩家" + E.Side + " 对 " + target.X + "," + target.Y + ")施放<" + Skill_Name_Depend_On_Language + ">");
                    GridEventManager manager = GridEventManager.instance;
                    // Unlike Handlestrings, this event sets neither parameterX nor temporary.
                    var a = new GridEvent_Add_Ability<_Ability.Taunt>();
                    a.ThePiece = target;
                    a.source = this;
                    manager.EnQueueEvent(a);
                }
            }
        }
    }
}

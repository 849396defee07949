/*
 * Kills one chosen piece: on its own use-skill event it checks that the target is a Piece
 * currently on the grid, logs the cast, and queues a death event with this skill as source.
 */
using UnityEngine;
using UnityEngine.Serialization;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria._Selector;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Skill
{
    public class Cheating : Skill
    {
        public override void Excute(GridEvent e)
        {
            if(e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Piece target = E.target as Piece;
                    // A non-Piece target or one not on the grid returns without logging or queuing
                    // anything.
                    if (target == null || target.Current_Postion != CardState.Grid)
                        return;
                    Q.print("玩家" + E.Side + " 对 " + target.X + "," + target.Y + ")施放<" + Skill_Name_Depend_On_Language + ">");
                    GridEventManager manager = GridEventManager.instance;
                    var a = new GridEvent_Death();
                    a.Victim = target;
                    a.source = this;
                    // LastWord is 0 here, whereas Inside_Collapse and Consume_Soul_Lich pass 1.
                    a.LastWord = 0;
                    manager.EnQueueEvent(a);
                }
            }
        }
    }


  
}

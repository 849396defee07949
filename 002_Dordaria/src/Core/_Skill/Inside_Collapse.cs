/*
 * Kills a piece that is surrounded by allies. A target is valid only if SelectAllys with the
 * square pattern returns at least four pieces. GetAvailableTarget filters the base targets by that
 * rule, and Excute rechecks it along with the on-grid check before queuing a death event with
 * LastWord 1.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using CustomPrint;

using Dordaria._GridEvent;
using Dordaria.Core;
using Dordaria.Animation.UIAnimation;
using Dordaria._Selector;


namespace Dordaria.Core._Skill
{
    public class Inside_Collapse:Skill
    {
        public override void Excute(GridEvent e)
        {
            if(e is GridEvent_Use_Skill)
            {
                var E = e as GridEvent_Use_Skill;
                if (E.TheSkill == this)
                {
                    Piece target = E.target as Piece;
                    if (target == null || target.Current_Postion != CardState.Grid)
                        return;
                    // Uses the same threshold of 4 as GetAvailableTarget; fewer allies means the
                    // cast does nothing and logs nothing.
                    if (target.SelectAllys(Attacktypes.square).Count < 4)
                        return;
                    Q.print("玩家" + E.Side + " 对 " + target.X + "," + target.Y + ")施放<" + Skill_Name_Depend_On_Language + ">");

                    GridEventManager manager = GridEventManager.instance;
                    var a = new GridEvent_Death();
                    a.Victim = target;
                    a.source = this;
                    a.LastWord = 1;
                    manager.EnQueueEvent(a);
                }
            }
        }
        public override List<ISelectableGridObject> GetAvailableTarget()
        {
            var list = base.GetAvailableTarget();
            var result = new List<ISelectableGridObject>();
            foreach (var item in list)
            {
                // Non-Piece targets offered by the base are dropped entirely.
                if(item is Piece)
                {
                    Piece p = item as Piece;
                    if (p.SelectAllys(Attacktypes.square).Count >= 4)
                        result.Add(p);
                }
            }
            return result;
        }
    }
}

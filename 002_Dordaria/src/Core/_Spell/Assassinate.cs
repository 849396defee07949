/*
 * Assassinate is a spell that queues the death of a target piece with LastWord 1. Its targets are
 * base targets that are pieces on the grid with no allies in square range. The list named
 * removeList is the one returned, so it holds the valid targets.
 */
using UnityEngine;
using System.Collections.Generic;
using Dordaria._Selector;

namespace Dordaria.Core._Spell {
public class Assassinate : Spell {
    public Assassinate() : base() { }

    public override List<ISelectableGridObject> Get_Available_Target() {
        List<ISelectableGridObject>
            result = base.Get_Available_Target(),
            removeList = new List<ISelectableGridObject>();
        foreach(var target in result) {
            Piece p = target as Piece;
            if(p != null && p.Current_Postion == CardState.Grid) {
                // Zero allies from SelectAllys on the square range marks the piece as isolated,
                // which makes it a valid target.
                if(p.SelectAllys(Attacktypes.square,false).Count == 0) {
                    removeList.Add(target);
                }
            }
        }
        return removeList;
    }

    public override void Excute(_GridEvent.GridEvent_Cast_Spell e) {

        Piece target = e.target as Piece;

        if (target == null || target.Current_Postion != CardState.Grid) {
            return;
        }

        print("玩家" + e.Side + " 对 " + target.Piecename + "(" + target.X + "," + target.Y + ")施放<暗杀>");

        _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Death() {
            Victim = target,
            source = this,
            LastWord = 1
        });
    }
}
}

/*
 * On each Focus event, while the owning piece is on the grid, this ability picks one random enemy
 * from SelectEnemys and queues adding Confused to that enemy. When there are no targets, nothing
 * is logged or queued.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    //缠绕
    public class Annoying : Ability
    {
        public override void Excute( _GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Focus)
            {
                if (Me.Current_Postion == CardState.Grid)
                {
                    List<List<IntPair>> targets = Me.SelectEnemys() as List<List<IntPair>>;
                    // Returning here also prevents a modulo by zero in the pick below.
                    if (targets.Count<=0) {
                        return;
                    }
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">");
                    int seed = Rand.Current.Next();
                    // Each entry of targets is a list of coordinates, and only its first
                    // coordinate is used to look up the piece.
                    IntPair selection = targets[seed % targets.Count][0];
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Add_Ability<Confused> ee = new _GridEvent.GridEvent_Add_Ability<Confused>();
                    ee.ThePiece = Grid.Current[selection];
                    ee.source = this;
                    m.EnQueueEvent(ee);
                }
            }
        }

     
    }
}

/*
 * When its own piece enters the grid, this ability destroys a random other friendly piece. If
 * there is none, the piece pays a penalty instead. The penalty is three queued events: an
 * attack-down buff of parameterX, an HP-down buff of parameterY, and ParameterZ damage to Me's own
 * hero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Consume : Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = (_GridEvent.GridEvent_Piece_Enter_Grid)e;
                if (et.ThePiece == Me)
                {

                    // The log line is printed whether or not any ally exists.
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + " >");
                    // Friendly pieces other than Me, found through Grid.Current's predicate
                    // indexer.
                    List<Piece> result = Grid.Current[delegate (Piece x) { return x.Side == Me.Side && x != Me; }] as List<Piece>;
                    if (result.Count > 0)
                    {
                        int seed = Rand.Current.Next();
                        // Random pick: for example, Next()=7 with 3 candidates gives index 1.
                        Piece target = result[seed % result.Count];
                        _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                        _GridEvent.GridEvent_Death ee = new _GridEvent.GridEvent_Death();
                        ee.Victim = target;
                        ee.source = this;
                        ee.LastWord = 1;
                        m.EnQueueEvent(ee);
                    }
                    else
                    {
                        // With no ally to consume, the penalty falls on Me itself and on its hero.
                        _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                        _GridEvent.GridEvent_Add_Ability<Buff_AttackDOWN> ee = new _GridEvent.GridEvent_Add_Ability<Buff_AttackDOWN>();
                        ee.ThePiece = Me;
                        // The stat losses are buff abilities, so removing them later gives the
                        // stats back.
                        ee.parameterX = parameterX;
                        ee.source = this;
                        m.EnQueueEvent(ee);

                        _GridEvent.GridEventManager m1 = _GridEvent.GridEventManager.instance;
                        _GridEvent.GridEvent_Add_Ability<Buff_HPDOWN> ee1 = new _GridEvent.GridEvent_Add_Ability<Buff_HPDOWN>();
                        ee1.ThePiece = Me;
                        ee1.parameterX = this.parameterY;
                        ee1.source = this;
                        m1.EnQueueEvent(ee1);

                        _GridEvent.GridEventManager m2 = _GridEvent.GridEventManager.instance;
                        _GridEvent.GridEvent_Hero_Damage ee2 = new _GridEvent.GridEvent_Hero_Damage();
                        // Hero damage uses ParameterZ, and the hero is the one on Me's own side.
                        ee2.damage =  this.ParameterZ;
                        ee2.TheHero = Grid.Current.GetHero_By_Side(Me.Side);
                        ee2.source = this;
                        m2.EnQueueEvent(ee2);
                    }
                }
            }
        }
        //初始不需发动
    }
}

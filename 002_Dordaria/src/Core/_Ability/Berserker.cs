/*
 * On a Recover event, if the owning piece is on the grid and Attacked is false, this ability
 * queues three events for its own piece. They add Confused, add Blood_Thirsty with this ability's
 * ParameterX, and then remove this ability.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Berserker : Ability
    {
        public override void Excute( _GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Recover)
            {
                if (Me.Current_Postion == CardState.Grid && Me.Attacked == false)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 发动了<" + AbilityName + ">");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Add_Ability<Confused> ee = new _GridEvent.GridEvent_Add_Ability<Confused>();
                    ee.ThePiece = Me;
                    ee.source = this;
                    m.EnQueueEvent(ee);

                    _GridEvent.GridEventManager m1 = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Add_Ability<Blood_Thirsty> ee1 = new _GridEvent.GridEvent_Add_Ability<Blood_Thirsty>();
                    ee1.ThePiece = Me;
                    // Passed on as Blood_Thirsty's parameterX, which that ability uses as the
                    // damage to its own piece on each Recover.
                    ee1.parameterX = this.ParameterX;
                    ee1.source = this;
                    m1.EnQueueEvent(ee1);

                    // Queued last, after both additions, so Berserker takes itself off and cannot
                    // trigger a second time.
                    _GridEvent.GridEventManager m3 = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Remove_Ability ee3 = new _GridEvent.GridEvent_Remove_Ability();
                    ee3.ThePiece = Me;
                    ee3.TheAbility = this;
                    m3.EnQueueEvent(ee3);
                }
            }
        }
    }
}

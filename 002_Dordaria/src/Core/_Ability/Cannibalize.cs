/*
 * Heals the owning piece by parameterX each time another piece dies while it is on the grid.
 * Register hooks Death's after-stage. AfterEvent queues an Apply_Ability event carrying the death,
 * and Excute re-checks and queues a Heal event that targets Me.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Cannibalize : Ability//腐食
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Death)
            {
                _GridEvent.GridEvent_Death et = (_GridEvent.GridEvent_Death)e;
                // Any other victim counts, friend or foe; only Me's own death is excluded.
                if(Me.Current_Postion == CardState.Grid && et.Victim!= Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Heal ee = new _GridEvent.GridEvent_Heal();
                    ee.Target = Me;
                    ee.source = this;
                    // The heal amount is the fixed parameterX and does not depend on the dead
                    // piece's stats.
                    ee.Value = parameterX;
                    m.EnQueueEvent(ee);
                }
            }
        }
        public override void AfterEvent(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Death)
            {
                _GridEvent.GridEvent_Death et = (_GridEvent.GridEvent_Death)e;
                // Same test as in Excute. It is repeated there because the heal is carried out
                // later from the queue.
                if (Me.Current_Postion == CardState.Grid && et.Victim != Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "<" + AbilityName + ">" + "被触发");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Apply_Ability ee = new _GridEvent.GridEvent_Apply_Ability();
                    ee.TheAbility = this;
                    ee.Parameter_event = e;
                    m.EnQueueEvent(ee);
                }
            }
        }
        public override void Register()
        {
            _GridEvent.GridEvent_Death.instance.RegisterAfter(this);
        }

        /// <summary>
        /// Must undo exactly the after-hook that Register added.
        /// </summary>
        public override void Disregister()
        {
            _GridEvent.GridEvent_Death.instance.DisregisterAfter(this);
        }
    }
}

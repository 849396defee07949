/*
 * On each Recover event, while on the grid and with Attacked false, this ability queues damage of
 * parameterX with damage types parameterD against its own piece.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Blood_Thirsty:Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Recover)
            {
                if (Me.Current_Postion == CardState.Grid && Me.Attacked == false)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 发动了<" + AbilityName + "> ");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Damage ee=new _GridEvent.GridEvent_Damage();
                    // The victim is Me itself, so the piece hurts itself on every recovery that
                    // meets these conditions.
                    ee.Victim = Me;
                    ee.source = this;
                    ee.Damage = this.parameterX;
                    ee.Damage_Types = this.parameterD;
                    m.EnQueueEvent(ee);
                }
            }
        }
    }
}

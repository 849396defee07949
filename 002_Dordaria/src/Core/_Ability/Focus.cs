/*
 * Focus answers GridEvent_Focus by queueing a Buff_AttackUP of parameterX on its own piece, but
 * only while that piece is on the grid.
 */
using Dordaria._GridEvent;
using UnityEngine;

//专注
//战斗开始时，若位于场上，使自身获得一层临时的攻击力提升

namespace Dordaria.Core._Ability
{
    public class Focus : Ability
    {
        public Focus() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && Me.Current_Postion == CardState.Grid)
            {
                CustomPrint.Q.print(Me.Piecename + "("+Me.X+","+Me.Y+")结算<" + AbilityName + ">");

                GridEventManager manager = GridEventManager.instance;
                GridEvent_Add_Ability<Buff_AttackUP> event_ = new GridEvent_Add_Ability<Buff_AttackUP>();
                event_.ThePiece = Me;
                event_.parameterX = parameterX;
                // temporary is set to true here, unlike the permanent Slow that Frozen queues.
                event_.temporary = true;
                event_.source = this;
                manager.EnQueueEvent(event_);
            }
        }
    }
}

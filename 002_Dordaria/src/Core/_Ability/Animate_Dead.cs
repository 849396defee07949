/*
 * After a death caused by the owning piece, this ability places a new piece, built from parameterT
 * for Me's side, on the victim's tile. Register subscribes to Death's after-hook. AfterEvent
 * checks that Me is on the grid and was the death's source, then queues an Apply_Ability event
 * that carries the death. Excute repeats the check and queues a Piece_Enter_Grid event.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Animate_Dead : Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Death)
            {
                _GridEvent.GridEvent_Death et = e as _GridEvent.GridEvent_Death;
                // The check is repeated here because the effect runs from the queue after
                // AfterEvent. If Me has left the grid by then, nothing is summoned.
                if (Me.Current_Postion == CardState.Grid&&Me.Equals(et.source))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Piece_Enter_Grid et2 = new _GridEvent.GridEvent_Piece_Enter_Grid();
                    et2.ThePiece = Piece.Create_Piece(this.parameterT, Me.Side);
                    et2.Side = Me.Side;
                    // The new piece uses the victim's coordinate, so it appears where the dead
                    // piece stood.
                    et2.Coordinates= et.Victim.Coordinate;
                    // The source is the ability rather than Me, so this summon is tagged as coming
                    // from Animate_Dead.
                    et2.source = this;
                    m.EnQueueEvent(et2);
                }
            }
        }
        public override void AfterEvent(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Death)
            {
                _GridEvent.GridEvent_Death et = e as _GridEvent.GridEvent_Death;
                // This is the same test that Excute makes later; deaths caused by other sources
                // are ignored here.
                if (Me.Current_Postion == CardState.Grid && Me.Equals(et.source))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "<" + AbilityName + ">" + "被触发");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Apply_Ability et2 = new _GridEvent.GridEvent_Apply_Ability();
                    et2.TheAbility = this;
                    et2.Parameter_event = e;
                    m.EnQueueEvent(et2);
                }
            }
        }
        public override void Register()
        {
            _GridEvent.GridEvent_Death.instance.RegisterAfter(this);
        }

        /// <summary>
        /// Must mirror Register so that the ability stops reacting once it is removed.
        /// </summary>
        public override void Disregister()
        {
            _GridEvent.GridEvent_Death.instance.DisregisterAfter(this);
        }
    }
}

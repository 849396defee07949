/*
 * Makes this piece attack each enemy that enters the grid while this piece is on the grid.
 * AfterEvent, hooked by Register, queues an apply event for qualifying entries. Excute runs the
 * same checks again before calling TryAttack.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Vigilance : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var b = e as GridEvent_Piece_Enter_Grid;
                // The entering piece must exist, belong to another side and be alive, and this
                // piece must still be on the grid.
                if (Me.Current_Postion == CardState.Grid &&  b.ThePiece != null &&
                    b.ThePiece.Side != Me.Side && b.ThePiece.Current_HP > 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    // TryAttack is called directly, not queued as an event.
                    Me.TryAttack(b.ThePiece);
                }
            }
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var b = e as GridEvent_Piece_Enter_Grid;
                if (Me.Current_Postion == CardState.Grid && b.ThePiece != null &&
                    b.ThePiece.Side != Me.Side && b.ThePiece.Current_HP > 0)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                    GridEventManager y = GridEventManager.instance;
                    y.EnQueueEvent(new GridEvent_Apply_Ability() {TheAbility = this, Parameter_event = e});
                }
            }
        }

        /// <summary>
        /// Registering on the enter event's after list is what makes AfterEvent see every entry,
        /// including other pieces'.
        /// </summary>
        public override void Register()
        {
            GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
        }
    }
}

/*
 * When this piece enters the grid, it damages itself by parameterX with damage type parameterD.
 * The damage goes through a queued GridEvent_Damage like any other hit.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Wounded : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var b = (GridEvent_Piece_Enter_Grid) e;
                if (b.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + " >");
                    GridEventManager y = GridEventManager.instance;
                    GridEvent_Damage _e = new GridEvent_Damage();
                    // Victim and source both point at this ability's own piece, so the piece's
                    // entry always costs it HP.
                    _e.Victim = Me;
                    _e.source = this;
                    _e.Damage = parameterX;
                    _e.Damage_Types = parameterD;
                    y.EnQueueEvent(_e);
                }
            }
        }
    }
}

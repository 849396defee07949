/*
 * On entering the grid, this piece gains an attack buff that scales with the allies in its square
 * range. The buff is capped at ParameterY.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Valor : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var e_enter = e as GridEvent_Piece_Enter_Grid;
                if (e_enter.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    var oriC = e_enter.ThePiece.SelectAllys(Attacktypes.square, false);
                    // The buff is the smaller of ParameterY and allies × ParameterX; e.g. 3
                    // allies, X=2, Y=5 gives min(5, 6) = 5, and no allies gives 0.
                    int c = UnityEngine.Mathf.Min(ParameterY, oriC.Count * ParameterX);
                    GridEventManager y = GridEventManager.instance;
                    GridEvent_Add_Ability<Buff_AttackUP> _e = new GridEvent_Add_Ability<Buff_AttackUP>();
                    _e.ThePiece = Me;
                    _e.parameterX = c;
                    _e.source = this;
                    y.EnQueueEvent(_e);
                }
            }
        }
    }
}

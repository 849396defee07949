/*
 * When this piece enters the grid, it queues a damage event against every piece on a different
 * side. Each hit deals parameterX damage of type parameterD.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Trial : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var e_enter = (GridEvent_Piece_Enter_Grid) e;
                if (e_enter.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + "> 被触发");
                    // The indexer filter picks every piece whose Side differs from this piece's
                    // side.
                    foreach (var enemy in Grid.Current[piece => piece.Side != Me.Side])
                    {
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Damage _e = new GridEvent_Damage();
                        _e.Victim = enemy;
                        _e.source = this;
                        _e.Damage = parameterX;
                        _e.Damage_Types = parameterD;
                        y.EnQueueEvent(_e);
                    }
                }
            }
        }
    }
}

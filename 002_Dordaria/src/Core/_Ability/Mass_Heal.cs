/*
 * Heals one ally while this piece is on the grid and a GridEvent_Recover arrives. An ally group in
 * square range is picked at random, and a GridEvent_Heal of parameterX is queued for the piece at
 * that group's first position.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Mass_Heal : Ability
    {

        public Mass_Heal()
        {
        }

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {
            if (e is Dordaria._GridEvent.GridEvent_Recover && Me.Current_Postion == CardState.Grid)
            {
                var list = (System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>)Me.SelectAllys(Attacktypes.square, false);
                // With no ally in range nothing is queued and nothing is logged.
                if (list.Count == 0) return;
                int pos = Rand.Current.Next();
                var v = list[pos % list.Count];
                print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                // Only the first position of the chosen group is used to find the target piece.
                Piece target = Grid.Current[v[0]];
                Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Heal()
                {
                    source = this,
                    Target = target,
                    Value = parameterX
                });
            }
        }
    }
}

/*
 * When this piece dies, it puts a Sleeping_Curse on every piece of the other side. Each curse is
 * added through its own queued GridEvent_Add_Ability.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Undines_curse : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Death)
            {
                var _e = e as GridEvent_Death;
                // Only the death of the owning piece triggers the curse, not deaths of other
                // pieces.
                if (_e.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> ");
                    foreach (var en in Grid.Current[a => a.Side != Me.Side])
                    {
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Add_Ability<Sleeping_Curse> _z = new GridEvent_Add_Ability<Sleeping_Curse>();
                        _z.ThePiece = en;
                        _z.source = this;
                        y.EnQueueEvent(_z);
                    }
                }
            }
        }
    }
}

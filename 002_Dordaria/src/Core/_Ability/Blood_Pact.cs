/*
 * When the owning piece is the victim of a Death event, this ability queues Hero_Damage of
 * parameterX against the hero of Me's side.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Blood_Pact:Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Death)
            {
                _GridEvent.GridEvent_Death et = (_GridEvent.GridEvent_Death)e;
                // Compared by reference, so other pieces' deaths are ignored.
                if (et.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + "> ");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Hero_Damage ee = new _GridEvent.GridEvent_Hero_Damage();
                    // The damage goes to Me's own hero, not to the opponent's.
                    ee.TheHero = Grid.Current.GetHero_By_Side(Me.Side);
                    ee.damage = parameterX;
                    ee.source = this;
                    m.EnQueueEvent(ee);
                }
            }
        }
    }
}

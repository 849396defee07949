/*
 * On each GridEvent_Recover while this piece is on the grid, it damages the opposing hero once for
 * each piece on its own side.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Warsong : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover && Me.Current_Postion == CardState.Grid)
            {
                int cnt = 0;
                // The loop only counts; e.g. four pieces returned for this side give 4 damage.
                foreach (var piece in Grid.Current[a => a.Side == Me.Side])
                {
                    ++cnt;
                }
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> , 造成" + cnt + "点伤害");

                GridEventManager y = GridEventManager.instance;
                y.EnQueueEvent(new GridEvent_Hero_Damage()
                {
                    TheHero = Grid.Current.GetHero_By_Side(1 - Me.Side), damage = cnt, source = this,
                });
            }
        }
    }
}

/*
 * On a GridEvent_Focus while its piece is on the grid, enqueues a GridEvent_Hero_Heal for the hero
 * on the piece's own side, passing parameterX as maxhp. Any other event or position does nothing.
 */
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    public class Pray : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && Me.Current_Postion== CardState.Grid)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 发动了<" + AbilityName + ">");

                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Heal()
                {
                    TheHero = Grid.Current.GetHero_By_Side(Me.Side),
                    maxhp = parameterX,
                    source = this
                });
            }
        }
    }

}

/*
 * On add, removes every Slow ability from its piece and then recalculates the grid order.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Charge : Ability
    {
        public override void OnAdd()
        {
            //消除减速
            Me.Abilitylist.RemoveAll<Slow>();
            //资讯更新
            Grid.Current.RedistributOrdre();
        }

    }

   

}

/*
 * When added, removes every Slow ability from its piece and has the grid redistribute action
 * order.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Quick : Ability
    {
        public override void OnAdd()
        {
            Me.Abilitylist.RemoveAll<Slow>();
            Grid.Current.RedistributOrdre();
        }
    }

}

/*
 * When added, removes every Quick and Charge ability from the piece, then calls
 * Grid.Current.RedistributOrdre.
 */
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Slow : Ability
    {
        public Slow() : base() { }

        public override void OnAdd()
        {
            Me.Abilitylist.RemoveAll<Quick>();
            Me.Abilitylist.RemoveAll<Charge>();
            Grid.Current.RedistributOrdre();
        }
    }
}

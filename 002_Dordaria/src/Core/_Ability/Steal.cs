/*
 * Ability with only an empty constructor and no overrides of its own.
 */
namespace Dordaria.Core._Ability
{
    //偷
    public class Steal : Ability
    {
        public Steal()
        {
        }
    }
}

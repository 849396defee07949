/*
 * Heritage declares an Ability subclass with only a constructor and adds nothing of its own.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Heritage : Ability
    {
        public Heritage() { }
    }
}

/*
 * A single-value enum; Offensive is its only and default member.
 */
namespace Dordaria.Core._Spell
{
    public enum SpellType { Offensive }
}

/*
 * An Ability subclass that adds no members or overrides.
 */
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Ability_Endow : Ability
    {
    }
}

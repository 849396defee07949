/*
 * Declares an ability that adds no members beyond the base Ability.
 */
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Tranquility : Ability
    {
    }
}

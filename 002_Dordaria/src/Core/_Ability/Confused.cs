/*
 * Adds no members, so it has only the base Ability behaviour.
 */
using UnityEngine;
namespace Dordaria.Core._Ability
{
    public class Confused : Ability
    {
     
    }
}

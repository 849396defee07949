/*
 * Adds no behaviour beyond the Ability base class.
 */
using UnityEngine;
using CustomPrint;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Lurking : Ability
    {
    }
}

/*
 * Lowers HP by ParameterX on add and restores it on removal, passing itself to IncreaseHP.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Buff_HPDOWN : Ability
    {
        public override void OnAdd()
        {
            Me.IncreaseHP(-ParameterX,this);
        }
        public override void OnRemove()
        {
            Me.IncreaseHP(ParameterX, this);
        }
    }
}

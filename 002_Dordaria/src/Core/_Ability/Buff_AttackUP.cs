/*
 * Raises attack by ParameterX on add and takes the same amount back on removal.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Buff_AttackUP:Ability
    {
        public override void OnAdd()
        {
            Me.IncreaseAttack(ParameterX);
        }
        public override void OnRemove()
        {
            Me.IncreaseAttack(-ParameterX);
        }

    }
}

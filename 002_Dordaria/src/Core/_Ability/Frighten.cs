/*
 * Frighten hides its piece from attackers standing inside its range by removing it from their
 * target list.
 */
using Dordaria._GridEvent;
using UnityEngine;

//畏惧：处于此格范围内的其他眷属不会把此格作为攻击目标

namespace Dordaria.Core._Ability
{
    public class Frighten : Ability
    {
        public Frighten() { }

        public override void OnAdd()
        {
            Me.Abilitylist.RemoveAll((Ability a) => { return a.IsTargetSelectAbility; });//畏惧眷属的选定可以让敌人攻击他周围的单位
        }

        public override void Judge_Attack_Range(Piece attacker, Piece.Selected_Attack_Target targets)
        {
            // The range tested is this piece's, not the attacker's, and the piece never filters
            // its own attacks.
            if (attacker != Me && Me.IsInMyRange(attacker))
            {
                targets.RemoveAll((Piece p) => { return p == Me; });
            }
        }
    }
}

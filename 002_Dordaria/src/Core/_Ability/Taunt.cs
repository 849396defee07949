/*
 * Forces attackers to pick a taunting piece, and when added it strips the owner's other
 * target-selection abilities.
 */
namespace Dordaria.Core._Ability
{
    public class Taunt : Ability
    {

        public Taunt()
        {
        }

        //获得此能力时移除其他目标选择能力
        public override void OnAdd()
        {
            Me.Abilitylist.RemoveAll(a => { return a.IsTargetSelectAbility && a != this; });
        }

        //如果不是自己攻击就排除没有嘲讽的目标
        public override void Judge_Attack_Range(Piece attacker, Piece.Selected_Attack_Target targets)
        {
            CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发", CustomPrint.Q.PrintType.BL);
            // When another piece attacks, only targets holding Taunt stay: from A with Taunt and B
            // without, only A remains.
            if (attacker != Me)
            {
                targets.RemoveAll(p => { return !p.Abilitylist.Exist<Taunt>(); });
            }
        }
    }
}

/*
 * Lowers damage this piece takes from Ranger-tagged pieces by ParameterX, never below zero.
 * BeforeEvent is hooked into the damage before-phase. It repeats the test from Excute and runs a
 * GridEvent_Apply_Ability for this ability at once, so the reduction applies while the damage is
 * still pending.
 */
using UnityEngine;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Skeletal : Ability
    {
        public Skeletal() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                // A source that is not a Piece never qualifies, and neither does a piece without
                // the Ranger tag.
                if (Gdm.Victim == Me && Gdm.source is Piece && (Gdm.source as Piece).Tags.Contains(PieceTag.Ranger))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，本次伤害降低了" + ParameterX + "点");
                    Gdm.Damage -= ParameterX;
                    // Example: damage 2 with ParameterX 3 becomes -1 and is clamped to 0.
                    if (Gdm.Damage < 0)
                        Gdm.Damage = 0;
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                if (Gdm.Victim == Me && Gdm.source is Piece && (Gdm.source as Piece).Tags.Contains(PieceTag.Ranger))
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                    GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                    Gp.TheAbility = this;
                    Gp.Parameter_event = e;
                    Gp.Excute();
                }
            }
        }
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }
    }
}

/*
 * Keeps a permanent Buff_AttackUP on its piece only while that piece has not attacked, checked on
 * each GridEvent_Recover while on the grid. The buff is added through a GridEvent_Add_Ability
 * whose callback records the created ability. It is removed through a GridEvent_Remove_Ability
 * naming that recorded ability.
 */
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Prepare : Ability
    {
        /// <summary>
        /// The buff instance this ability created, set by the add event's callback. It can outlive
        /// the buff, so it is always checked against the piece's ability list as well.
        /// </summary>
        Ability TheAttackUpIadded;
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover && Me.Current_Postion == CardState.Grid)
            {
                if (!Me.Attacked)
                {
                    // Adding only when no recorded buff is still present keeps repeated Recover
                    // events from stacking buffs. A buff removed by other means is added again.
                    if (TheAttackUpIadded == null || !Me.Abilitylist.Ab.Contains(TheAttackUpIadded))
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 得到了<蓄力>效果");
                        GridEvent_Add_Ability<Buff_AttackUP> addi = new GridEvent_Add_Ability<Buff_AttackUP>()
                        {

                            ThePiece = this.Me,
                            temporary = false,
                            parameterX = this.parameterX,
                            callback = (Ability ab) => { TheAttackUpIadded = ab; },
                            source = this,

                        };
                        GridEventManager.instance.EnQueueEvent(addi);
                    }
                }
                if (Me.Attacked)
                {
                    if (TheAttackUpIadded != null && Me.Abilitylist.Ab.Contains(TheAttackUpIadded))
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 失去了<蓄力>效果");
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability()
                        {
                            ThePiece = this.Me,
                            TheAbility = TheAttackUpIadded
                        });
                    }
                }
            }
                
            
        }
    }

}

/*
 * Convoy lets a grid piece take damage meant for a same-side piece in its square range. Register
 * hooks it into the before phase of GridEvent_Damage. BeforeEvent checks that the owner is on the
 * grid and that the victim qualifies. It then runs a GridEvent_Apply_Ability carrying this ability
 * and the damage event right away. Excute repeats the same checks, swaps the two pieces'
 * positions, and makes the owner the event's victim.
 */
using UnityEngine;
using System.Collections.Generic;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
    namespace _Ability {
        using CustomPrint;
        using _GridEvent;

        public class Convoy : Ability {
            public Convoy() {
                
            }

            public override void Excute(GridEvent e) {
                if (e is GridEvent_Damage) {
                    GridEvent_Damage d_e = e as GridEvent_Damage;
                    // step 1, 检查自己当前的位置
                    if(Me.Current_Postion == CardState.Grid) {
                        // step 2, 检查是不是受到了指定敌人的攻击
                        if (d_e.Victim.Side == Me.Side && d_e.Victim.IsInRangeOf(Me, Attacktypes.square)) {
                            // The checks from BeforeEvent are repeated here, so this code acts
                            // only while the owner is still on the grid and the victim is still a
                            // qualifying ally.
                            Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")结算<" + AbilityName + '>');//begin__________________________test only
                            // step 3, 交换敌人的攻击对象
                            // 敌人对象和自己交换位置
                            // 敌人对象的攻击交换为自己
                            GridEvent_Piece_Move tempe = new GridEvent_Piece_Move();
                            // Both MoveInfo entries read their coordinates before tempe.Excute()
                            // runs. Because of that, each piece lands on the other's former square
                            // instead of one move seeing the other's result.
                            tempe.moveInfo = new List<_GridEvent.GridEvent_Piece_Move.MoveInfo>() {
                                new _GridEvent.GridEvent_Piece_Move.MoveInfo() {
                                    ThePiece = d_e.Victim,
                                    coordinate = Me.Coordinate,
                                    moveType = _GridEvent.GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                                },
                                new _GridEvent.GridEvent_Piece_Move.MoveInfo() {
                                    ThePiece = Me,
                                    coordinate = d_e.Victim.Coordinate,
                                    moveType = _GridEvent.GridEvent_Piece_Move.MoveInfo.MoveType.absolute
                                }
                            };
                            tempe.Excute();
                            // The victim is reassigned after the swap, so the damage event carries
                            // on with the owner as its target.
                            d_e.Victim = Me;
                        }
                    }
                }
            }

            public override void BeforeEvent(GridEvent e) {
                if (e is GridEvent_Damage) {
                    GridEvent_Damage d_e = e as GridEvent_Damage;
                    // step 1, 检查自己当前的位置
                    if(Me.Current_Postion == CardState.Grid) {
                        // step 2, 检查是不是受到了指定敌人的攻击
                        if (d_e.Victim.Side == Me.Side && d_e.Victim.IsInRangeOf(Me, Attacktypes.square)) {
                            Q.print( Me.Piecename + '(' + Me.X + ',' + Me.Y + ")触发<" + AbilityName + '>');//begin__________________________test only
                            // step 3, 将自己加入到该事件的处理队列中
                            GridEvent_Apply_Ability ge = new GridEvent_Apply_Ability();
                            ge.TheAbility = this;
                            ge.Parameter_event = d_e;
                            // Excute is called at once instead of going through GridEventManager's
                            // queue. The swap and the victim change therefore take effect while
                            // the damage event is still in its before phase.
                            ge.Excute();
                        }
                    }
                }
                return;
            }

            public override void Register() {
                // Only the before hook is subscribed, so AfterEvent never fires for this ability
                // on damage events.
                GridEvent_Damage.instance.RegisterBefore(this);
            }

            public override void Disregister() {
                GridEvent_Damage.instance.DisregisterBefore(this);
            }

        }

    }
}

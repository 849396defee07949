/*
 * Dart fires when its owner enters the grid. It gathers enemies across the map and keeps those in
 * the owner's row (same x) and column (same y), treating each line with at least parameterY
 * enemies as a candidate. It picks one candidate line at random, sorts its pieces by
 * Grid.Compare_Action_Ordre, and queues a GridEvent_Damage of parameterX with types parameterD on
 * each piece.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SerializeField = UnityEngine.SerializeField;

namespace Dordaria.Core {
	namespace _Ability {
		using CustomPrint;

        using _GridEvent;

		public class Dart : Ability {
            public Dart() {
                
            }

            public override void Excute(GridEvent e) {
                if (e is GridEvent_Piece_Enter_Grid) {
                    GridEvent_Piece_Enter_Grid gnp = (GridEvent_Piece_Enter_Grid)e;
                    if (gnp.ThePiece == Me) {
                        // step 1, 检查部署区的横竖各有几个雇佣兵
                        List<List<IntPair>> Li_enemy = Me.SelectEnemys(Attacktypes.wholemap, ignoringAbility : false);
                        List<IEnumerable<Piece>> Li_linearEnemy = new List<IEnumerable<Piece>>();
                        // 平
                        if (Li_enemy.Count(v => v[0].x == Me.X) >= parameterY) {
                            // Where and Select are deferred, so the pieces are looked up on
                            // Grid.Current only when the chosen line is copied into a list below.
                            Li_linearEnemy.Add(Li_enemy.Where(v => v[0].x == Me.X).Select(v => Grid.Current[v[0]]));
                        }
                        // 竖
                        if (Li_enemy.Count( v => v[0].y == Me.Y) >= parameterY) {
                            Li_linearEnemy.Add(Li_enemy.Where(v => v[0].y == Me.Y).Select(v => Grid.Current[v[0]]));
                        }
                        // The threshold is checked again on the projected piece sequences before a
                        // line is chosen.
                        Li_linearEnemy.RemoveAll(t => t.Count<Piece>(x => true) < parameterY);
                        // step 2, 判断并记录要攻击的雇佣兵
                        if (Li_linearEnemy.Count <= 0) {
                            // If neither line reaches parameterY, no damage is queued.
                            return;
                        }
                        // The line is picked with Next() modulo the number of lines, so with both
                        // lines qualifying, an even roll picks the row and an odd roll picks the
                        // column.
                        List<Piece> Li_the_selected_one = new List<Piece>(Li_linearEnemy[Rand.Current.Next() % Li_linearEnemy.Count]);
                        // Sorting fixes the order in which the damage events enter the queue.
                        Li_the_selected_one.Sort(Grid.Compare_Action_Ordre);
                        // step 3, 执行攻击
                        Q.print(Me.Piecename + '(' + Me.X + ',' + Me.Y + ") 结算<" + AbilityName + '>');
                        foreach (var the_selected_one in Li_the_selected_one) {
                            (GridEventManager.instance).EnQueueEvent(
                                new _GridEvent.GridEvent_Damage() {
                                    Victim = the_selected_one,
                                    source = this,
                                    AddDamage = 0,
                                    Damage = parameterX,
                                    Damage_Types = parameterD
                                }
                            );
                        }
                        
                    }
                }
            }
		}

    }
}

/*
 * Deals ParameterX separate 1-point hits to enemies anywhere on the map once this piece enters the
 * grid. Each hit rebuilds the list of living enemies, picks one with Rand.Current and queues a
 * GridEvent_Damage on the GridEventManager. The Performe coroutine darkens the screen, plays a
 * copy of the particle at a transform, and lights the screen again after 0.8 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    /// <summary>
    /// 攻击次数：攻击此时战场中随机的1个生物X次
    /// </summary>
    public class ThunderStrike : Ability
    {
        public override void Excute(GridEvent e)
        {
            // Only this piece's own entry to the grid triggers the strike.
            if (e is GridEvent_Piece_Enter_Grid)
            {
                var e_enter = e as GridEvent_Piece_Enter_Grid;
                if (e_enter.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    // Each pass is one hit, so ParameterX = 3 means three 1-damage hits, each
                    // aimed independently.
                    for (int i = 0; i < ParameterX; i++)
                    {
                        // Whole-map selection returns enemy coordinates grouped in nested lists;
                        // the loops below flatten them into one list.
                        List<List<IntPair>> enemys = (List<List<IntPair>>) Me.SelectEnemys(Attacktypes.wholemap, true, false);
                        List<IntPair> list = new List<IntPair>();
                        for (int j = 0; j < enemys.Count; j++)
                        {
                            for (int k = 0; k < enemys[j].Count; k++)
                            {
                                Piece piece = Grid.Current[enemys[j][k]];
                                // Pieces already at 0 HP or less are skipped so they are not
                                // chosen as targets.
                                if (piece.Current_HP > 0)
                                {
                                    list.Add(new IntPair(piece.X, piece.Y)); //按顺序排列
                                }
                            }
                        }

                        // With no living enemy left, the method returns, which also ends any
                        // remaining hits.
                        if (list.Count == 0) return;

                        int rand = Rand.Current.Next(); //随机
                        // The random number is reduced modulo the candidate count, e.g. 7 with 3
                        // candidates picks index 1.
                        IntPair index = list[rand % list.Count];
                        GridEventManager y = GridEventManager.instance;
                        GridEvent_Damage _e = new GridEvent_Damage();
                        _e.Victim = Grid.Current[index];
                        _e.source = this;
                        _e.AddDamage = 0;
                        // AddDamage is 0 and Damage is 1 on every hit, whatever ParameterX is;
                        // only the number of hits scales.
                        _e.Damage = 1;
                        _e.Damage_Types = parameterD;
                        y.EnQueueEvent(_e);
                    }
                }
            }
        }

        /// <summary>
        /// Coroutine that clears perfo.performing after the effect, and then leaves the particle
        /// copy to be destroyed 30 seconds later.
        /// </summary>
        IEnumerator Performe(Performance perfo, Transform trs, Darkenscreen darken)
        {
            darken.Darken(0.1f);
            GameObject obj = Instantiate(particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0, 0);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.8f);
            darken.Lighted();
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30f));
            yield return null;
        }
    }
}

/*
 * On any GridEvent_Focus while its owner is on the grid, gives one random ally in the surrounding
 * square a temporary attack buff. Excute picks the ally, queues the particle coroutine on
 * Grid.Current.Perfo, and queues a GridEvent_Add_Ability<Buff_AttackUP> that carries parameterX.
 * Performe clears perfo.performing after half a second and destroys the particle 30 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CustomPrint;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Improve_Attack_TMP : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && this.Me.Current_Postion == CardState.Grid)
            {
                var lists = this.Me.SelectAllys(Attacktypes.square);
                if (lists.Count <= 0)
                {
                    return;
                }
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                int id = Rand.Current.Next();
                // The first element of each ally entry is the coordinate; Next() returning 7 with
                // 3 allies picks entry 1.
                IntPair target = lists[id % lists.Count][0];
                Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo, Grid.Current[target].transform));
                // The event is marked temporary = true.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>()
                {
                    ThePiece = Grid.Current[target],
                    parameterX = parameterX,
                    temporary = true,
                    source = this
                });
            }
        }

        private IEnumerator Performe(Performance perfo, Transform trs)
        {
            var obj = Instantiate(particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0.9f, 0f);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.5f);
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30f));
            yield return null;
        }



    }
}

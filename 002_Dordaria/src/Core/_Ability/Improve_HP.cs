/*
 * On any GridEvent_Focus while its owner is on the grid, gives one random ally in the surrounding
 * square an HP buff. Excute picks the ally, queues the particle coroutine on Grid.Current.Perfo,
 * and queues a GridEvent_Add_Ability<Buff_HPUP> that carries parameterX. Performe clears
 * perfo.performing after half a second and destroys the particle object 30 s later.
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
    public class Improve_HP : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && this.Me.Current_Postion == CardState.Grid)
            {
                // No ally in range means no log line, no visual and no buff.
                var lists = this.Me.SelectAllys(Attacktypes.square);
                if (lists.Count <= 0)
                {
                    return;
                }
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                int id = Rand.Current.Next();
                // The first element of each ally entry is the coordinate used. For example, Next()
                // returning 10 with 4 allies picks entry 2.
                IntPair target = lists[id % lists.Count][0];
                Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo, Grid.Current[target].transform));
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_HPUP>()
                {
                    ThePiece = Grid.Current[target],
                    parameterX = parameterX,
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

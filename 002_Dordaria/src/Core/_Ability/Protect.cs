/*
 * On a GridEvent_Focus while its piece is on the grid, picks one random ally from the square
 * selection. It enqueues a temporary Guard carrying parameterX on that ally, plus a particle
 * performance there. With no ally in range nothing happens.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{

    public class Protect : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && Me.Current_Postion == CardState.Grid)
            {
                List<List<IntPair>> coors = Me.SelectAllys(Attacktypes.square, false);
                if (coors.Count == 0) return;
                int rand = Rand.Current.Next();
                // Each selection entry is a coordinate list whose first element is the ally's
                // cell. The random number modulo the count picks the entry; for example, 7 % 3 = 1
                // picks the second of three.
                List<IntPair> tmp = coors[rand % coors.Count];
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                Piece target = Grid.Current[tmp[0]];
                Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo,Grid.Current[tmp[0]].transform));
                GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Guard>()
                {
                    parameterX = parameterX,
                    temporary = true,
                    ThePiece = target,
                    source = this
                });
            }
        }

        /// <summary>
        /// Spawns and plays a copy of the particle at the ally. After 1 s it clears the
        /// Performance's performing flag, and the copy is destroyed 30 s later.
        /// </summary>
        IEnumerator Performe(Performance perfo, Transform trs)
        {
            GameObject obj = GameObject.Instantiate(this.particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0, 0);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(1f);
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            yield return null;

        }


    }
}

/*
 * On a GridEvent_Focus while its piece is on the grid, heals one random wounded ally in the square
 * around it by parameterX. The heal comes with a darkened-screen particle and sound performance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using DG.Tweening;

namespace Dordaria.Core._Ability
{

    public class Rapid_heal : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Focus && Me.Current_Postion == CardState.Grid)
            {
                List<List<IntPair>> coors = Me.SelectAllys(Attacktypes.square,false);
                // Allies at or above their current max HP are dropped, so the heal never picks a
                // full-health piece. If none remain, nothing happens.
                coors.RemoveAll((x) => { return (Grid.Current[x[0]].Current_HP >= Grid.Current[x[0]].Current_Max_Hp); });
                if (coors.Count == 0)
                    return;
                int rand = Rand.Current.Next();
                List<IntPair> tmp = coors[rand % coors.Count];
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                Piece target = Grid.Current[tmp[0]];
                Grid.Current.Perfo.Add( Performe(Grid.Current.Perfo, Grid.Current[tmp[0]].transform));
                GridEventManager.instance.EnQueueEvent(new GridEvent_Heal()
                {
                    source = this,
                    Target = target,
                    Value = this.parameterX
                });
            }
        }


        /// <summary>
        /// Darkens the screen slightly and plays a particle copy and a sound copy at the target.
        /// After 1 s it restores the screen and clears the Performance's performing flag. Both
        /// copies are destroyed 30 s later.
        /// </summary>
        IEnumerator Performe(Performance perfo, Transform trs)
        {
            Darkenscreen.Instance.Darken(0.1f);
            GameObject obj = GameObject.Instantiate(this.particle.gameObject);
            AudioSource au = GameObject.Instantiate(this.sound);
            obj.transform.position = trs.position + new Vector3(0, 0, 0);
            obj.GetComponent<ParticleSystem>().Play();
            au.Play();
            yield return new WaitForSeconds(1f);
            Darkenscreen.Instance.Lighted();
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            StartCoroutine(GlobalConstants.DelayDestroy(au.gameObject, 30));
            yield return null;

        }

    }

}

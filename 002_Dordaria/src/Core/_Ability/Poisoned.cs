/*
 * When its piece is on the grid, each Excute call logs the settlement, queues a particle
 * performance on the piece and enqueues a GridEvent_Damage against its own piece for parameterX
 * damage of type parameterD. The triggering event itself is never inspected.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{

    public class Poisoned : Ability
    {
        public override void Excute(GridEvent e)
        {
            if (Me.Current_Postion == CardState.Grid)
            {
                CustomPrint.Q.print(Me.Piecename + "(" + Me.X + ","+Me.Y+") 结算<中毒>");

                Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo,Me.transform));

                GridEventManager.instance.EnQueueEvent(new GridEvent_Damage()
                {
                    Victim = Me,
                    source = this,
                    Damage = this.parameterX,
                    Damage_Types = this.parameterD,
                });
            }
        }

        /// <summary>
        /// Spawns a copy of the particle at the piece and plays it. After 0.5 s it marks the passed
        /// Performance as no longer performing, and the copy is destroyed 30 s later.
        /// </summary>
        IEnumerator Performe(Performance perfo,Transform trs)
        {
            GameObject obj = GameObject.Instantiate(this.particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0, 0);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.5f);
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            yield return null;
        }

    }
}

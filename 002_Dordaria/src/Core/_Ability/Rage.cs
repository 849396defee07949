/*
 * One-shot rage: after its piece takes a GridEvent_Damage, AfterEvent enqueues a
 * GridEvent_Apply_Ability. Excute then removes this ability from the piece and adds a
 * Buff_AttackUP with parameterX. Register and Disregister attach it to the damage event's
 * after-listeners. Its performance plays a particle above the piece and tints the piece's image.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Dordaria._GridEvent;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using UnityEngine.UI;

namespace Dordaria.Core._Ability
{
    public class Rage : Ability
    {

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage gd = (GridEvent_Damage)e;
                if (gd.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");
                    Grid.Current.Perfo.Add(Performe(Me.transform));
                    // Removal of this ability is enqueued before the buff is added, so the rage is
                    // spent once it fires.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability()
                    {
                        ThePiece = Me,
                        TheAbility = this
                    });
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Buff_AttackUP>()
                    {
                        ThePiece = Me,
                        parameterX = this.parameterX,
                        source = this
                    });
                }
            }
        }
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage gd = e as GridEvent_Damage;
                if (gd.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                    {
                        TheAbility = this,
                        Parameter_event = gd
                    });
                }
            }
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
        }

        /// <summary>
        /// Spawns the particle 0.9 units above the piece and waits 0.5 s. It then tweens the
        /// piece's Image toward a red tint over 0.3 s and clears Performance.Performing. The
        /// particle copy is destroyed 30 s later. An Image is required on the transform.
        /// </summary>
        IEnumerator Performe(Transform trs)
        {
            GameObject obj = GameObject.Instantiate(this.particle.gameObject);
            obj.transform.position = trs.position + new Vector3(0, 0.9f, 0);
            obj.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.5f);
            trs.GetComponent<Image>().DOColor(new Color(1, 0.7f, 0.7f), 0.3f);
            Performance.Performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(obj, 30));
            yield return null;

        }

    }

}

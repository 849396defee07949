/*
 * Lets this piece absorb whole hits: each damage event aimed at it is zeroed and costs one charge
 * of ParameterX, and the ability removes itself when the charges run out. Register hooks the
 * damage before-phase. BeforeEvent runs a GridEvent_Apply_Ability for this ability at once, and
 * Excute then zeroes the damage, schedules the Performe visual and updates the charges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
using DG.Tweening;
namespace Dordaria.Core._Ability
{
    public class Shield : Ability
    {
        public Shield() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                if (Gdm.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，伤害降低了" + ParameterX + "点");
                    // Calling Performe only builds the iterator; its body runs later, when
                    // whatever consumes Grid.Current.Perfo steps through it.
                    Grid.Current.Perfo.Add(Performe(Grid.Current.Perfo,Me.transform));
                    // All damage is cancelled whatever its size; ParameterX counts hits, not
                    // points.
                    Gdm.Damage = 0;
                    ParameterX-=1;
                    // Example: ParameterX 2 absorbs two hits, dropping to 1 and then to 0. The
                    // second hit runs the removal right away rather than queuing it.
                    if (ParameterX <= 0)
                    {
                        GridEvent_Remove_Ability Gra = new GridEvent_Remove_Ability();
                        Gra.TheAbility = this;
                        Gra.ThePiece = Me;
                        Gra.Excute();
                    }
                }
            }
        }
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                if (Gdm.Victim == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")触发<" + AbilityName + ">");
                    GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                    Gp.TheAbility = this;
                    Gp.Parameter_event = Gdm;
                    Gp.Excute();
                }
            }
        }
        public override void Register()
        {
            GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
        }
        /// <summary>
        /// Darkens the screen and plays a copy of the particle at the piece's position. After half
        /// a second it restores the screen and clears perfo.performing, and it hands the copy to
        /// GlobalConstants.DelayDestroy with a 30 second delay.
        /// </summary>
        private IEnumerator Performe(Animation.UIAnimation.Performance perfo,Transform trs)
        {
            Animation.UIAnimation.Darkenscreen.Instance.Darken(0.1f);
            GameObject instance = Object.Instantiate(particle.gameObject);
            instance.transform.position=trs.position+new Vector3(0,0,0);
            instance.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.5f);
            Animation.UIAnimation.Darkenscreen.Instance.Lighted();
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(instance, 30f));
            yield return null;
        }
    }

}

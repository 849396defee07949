/*
 * Spell that queues 1 damage to a grid piece and poisons it only if the hit lands: the Poisoned
 * ability is queued from the damage event's Callback, which checks the event as resolved. The
 * screen is briefly darkened during a short particle effect above the target.
 */
using System.Collections;
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria.Core._Ability;
using Dordaria._GridEvent;

namespace  Dordaria.Core._Spell
{
    public class Poisoned_arrow:Spell
    {
        public Poisoned_arrow():base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p =  e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            Performance.Adds(Performe(p.transform));

            var dmgevent = new GridEvent_Damage()
                { Victim = p, source = this, Damage = 1, Damage_Types = parameterD };
            // The callback reads eve's fields at callback time, not the values set here; if Victim
            // is null, or both Damage and AddDamage are 0 or less, no poison is added.
            dmgevent.Callback += delegate(GridEvent_Damage eve)
                {
                    if (eve.Victim != null)
                    {
                        if (eve.Damage > 0 || eve.AddDamage > 0)
                        {
                            GridEventManager.instance.EnQueueEvent(
                                new GridEvent_Add_Ability<Poisoned>() { ThePiece = eve.Victim, source = this });
                        }
                    }
                };

            // The event is queued only after Callback is attached, so the handler is in place
            // before it can resolve.
            GridEventManager.instance.EnQueueEvent(dmgevent);
        }


        IEnumerator Performe(Transform trs)
        {
            // Darkens to 0.1 and lights the screen again after 0.3 s, when Performing is also
            // cleared; the effect plays 3 units above the piece and is destroyed 30 s later.
            Darkenscreen.Instance.Darken(0.1f);
            GameObject particleObject = GameObject.Instantiate((particle.gameObject)) as GameObject;	//生成预设体 

            particleObject.transform.position = trs.position+new Vector3(0,3,0);
            particleObject.GetComponent<ParticleSystem>().Play();

            yield return new WaitForSeconds(0.3f);
            Darkenscreen.Instance.Lighted();
            Performance.Performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(particleObject, 30f));//延迟释放
            yield return null;
        }
    }
}

/*
 * Spell that removes a piece standing on the grid, then queues a deck-to-hand transfer for the
 * caster's side. Excute does no work itself beyond logging: it queues a death event and then one
 * transfer event on GridEventManager.instance, and passes the particle coroutine to
 * Performance.Adds.
 */
using UnityEngine;
using System.Collections;
using CustomPrint;
using Dordaria.Animation.UIAnimation;
using Dordaria._GridEvent;

namespace Dordaria.Core._Spell
{
    public class Consume_soul : Spell
    {
        public Consume_soul()
            : base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            Piece p = e.target as Piece;

            // Targets that are not pieces, or pieces off the grid, stop the spell before the log,
            // animation or any event.
            if (p == null || p.Current_Postion != CardState.Grid)
                return;
            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            Performance.Adds(Performe(p.transform));

            GridEventManager.instance.EnQueueEvent
                (new GridEvent_Death() { Victim = p, source = this, LastWord = 1 });

            // The bound of 1 means exactly one transfer event is queued.
            for (int i = 0; i < 1; i++)
                GridEventManager.instance.EnQueueEvent
                    (new GridEvent_Transfer_Storage()
                    {
                        Depart = Grid.Current.GetDeck_By_Side(e.Side),
                        Destination = Grid.Current.GetHand_By_Side(e.Side)
                    });
        }


        IEnumerator Performe(Transform trs)
        {
            ParticleSystem particleObject = GameObject.Instantiate(particle) as ParticleSystem;	//生成预设体 

            particleObject.transform.position = trs.position + new Vector3(0, 0, 0);

            particleObject.Play();
            yield return new WaitForSeconds(1.7f);
            // Performing is cleared after 1.7 seconds, while the particle object is only destroyed
            // 30 seconds after that.
            Performance.Performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(particleObject.gameObject, 30f));//延迟释放
            yield return null;
        }
    }
}

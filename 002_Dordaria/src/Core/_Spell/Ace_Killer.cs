/*
 * Ace_Killer is a spell that kills a grid piece whose current attack or current HP is 5 or more.
 * Get_Available_Target narrows the base targets to such pieces. Excute queues a particle
 * performance and then a death event with LastWord 1. The Performe coroutine spawns the particle
 * at the target, waits one second, clears Performance.Performing, and destroys the object 30
 * seconds later.
 */
using Dordaria._GridEvent;
using Dordaria._Selector;
using Dordaria.Animation.UIAnimation;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Dordaria.Core._Spell {
public class Ace_Killer : Spell {
    public Ace_Killer() : base() { }

    //---------------------------------------------------

    public override List<ISelectableGridObject> Get_Available_Target() {
        List<ISelectableGridObject> result = new List<ISelectableGridObject>();

        foreach (var target in base.Get_Available_Target()) {
            if (target is Piece) {
                Piece p = target as Piece;
                
                // Either stat is enough, so a 2/5 piece qualifies while a 4/4 piece does not.
                if (p.Current_Attack >= 5 || p.Current_HP >= 5) {
                    result.Add(target);
                }                
            }
        }

        return result;
    }

    public override void Excute(GridEvent_Cast_Spell e) {

        Piece target = e.target as Piece;

        // At cast time only the piece type and grid position are rechecked, not the threshold of
        // 5.
        if (target == null || target.Current_Postion != CardState.Grid) {
            return;
        }

        print("玩家" + e.Side + " 对 " + target.Piecename + "(" + target.X + "," + target.Y + ")施放<王牌杀手>");

        // The coroutine is added to Grid.Current.Perfo rather than started here, and it is added
        // before the death event is queued.
        Grid.Current.Perfo.Add(Performe(target.transform));

        _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Death() {
            Victim = target,
            source = this,
            LastWord = 1
        });
    }

    private IEnumerator Performe(Transform trs) {
        GameObject obj = GameObject.Instantiate(particle.gameObject);
        obj.transform.position = trs.position + new Vector3(0, 0, 0);

        obj.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1f);

        // Performing is cleared after the one-second effect, while the particle object stays for
        // 30 more seconds before it is destroyed.
        Performance.Performing = false;
        StartCoroutine(GlobalConstants.DelayDestroy(obj, 30f));

        yield return null;
    }
}
}

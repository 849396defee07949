/*
 * Chain_lightening is a spell that hits its target for 2 damage of type parameterD. It then jumps
 * up to four more times to a random ally of the last target in square range that has not been hit
 * yet, so at most five hits. Each hit queues a damage event and a particle shot from the previous
 * point. The first shot starts beside the grid, above or below depending on whose side cast it.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Spell {
public class Chain_lightening : Spell {
    public Chain_lightening() : base() { }

    public override void Excute(_GridEvent.GridEvent_Cast_Spell e) {
        Piece target = e.target as Piece;

        if (target == null || target.Current_Postion != CardState.Grid) {
            return;
        }

        print("玩家" + e.Side + " 对 " + target.Piecename + "(" + target.X + "," + target.Y + ")施放<" + this.Name_Depend_On_Language + ">");

        // The factor flips the vertical offset, giving (3.5,-2) from the grid's side and (3.5,2)
        // from the opponent's side.
        int factor = 1;
        if (e.Side != Grid.Current.Side) {
            factor = -1;
        }
        Vector3 start = Grid.Current.transform.position + new Vector3(3.5f, -2 * factor, 0);
        List<Piece> already = new List<Piece>();
        for (int i = 0; i < 5; i++) {
            _GridEvent.GridEventManager.instance.EnQueueEvent(new _GridEvent.GridEvent_Damage() {
                Victim = target,
                source = this,
                Damage = 2,
                Damage_Types = parameterD
            });
            already.Add(target);
            Performance.Adds(ShotOneParticle(start, target.transform.position));
            List<Piece> list = IntPairListToPieceList(target.SelectAllys(Attacktypes.square,false));
            // Removing pieces that were already hit keeps the chain from hitting any piece twice,
            // and the chain ends when no new neighbour remains.
            list.RemoveAll(sp => { return already.Contains(sp); });
            if(list.Count != 0) {
                start = target.transform.position;
                target = list[Rand.Current.Next() % list.Count];
            } else {
                break;
            }
        }
    }

    /// <summary>
    /// Only the first coordinate of each inner list is looked up on the grid, giving one piece per
    /// list.
    /// </summary>
    public List<Piece> IntPairListToPieceList(List<List<IntPair>> targets){
        List<Piece> result = new List<Piece>();
        foreach (var list in targets) {
            result.Add(Grid.Current[list[0]]);
        }

        return result;
    }

    private IEnumerator ShotOneParticle(Vector3 Startpos, Vector3 Endpos) {
        ParticleSystem part = Instantiate(particle, Startpos, Quaternion.identity);
        part.Play();
        Sequence seq = DOTween.Sequence();
        // The particle moves to the target in 0.25 seconds, then stops, clears Performing, and is
        // destroyed 10 seconds later. The coroutine itself returns after one yield while the tween
        // keeps running.
        seq.Append(part.transform.DOMove(Endpos, 0.25f).SetEase(Ease.Flash)).OnComplete(() => {
            part.Stop();
            Performance.Performing = false;
            Destroy(part.gameObject, 10f);

        }).Play();
        yield return null;
    }
}
}

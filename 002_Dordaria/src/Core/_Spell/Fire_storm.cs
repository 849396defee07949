/*
 * Area spell aimed at a grid piece or at a tile: it resolves the centre coordinates, starts a
 * particle effect there and queues 2 damage for each piece in the square range. When a piece is
 * targeted, the piece itself is appended to that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent;
using Dordaria.Core._Tile;

namespace  Dordaria.Core._Spell
{
    public class Fire_storm : Spell
    {
        public Fire_storm()
            : base()
        {

        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var target = e.target as Piece;
            Tile tile=null;

            int x, y;
            
            // The spell falls back to reading a tile only when there is no grid piece to aim at;
            // if e.target is neither, nothing happens.
            if (target == null || target.Current_Postion != CardState.Grid)
            {
                tile = e.target as Tile;
                if (tile == null)
                    return;
                x = tile.X;
                y = tile.Y;
            }
            else
            {
                x = target.X;
                y = target.Y;
            }

            Q.print("玩家" + e.Side + " 对 (" + x + "," + y + ")施放<火焰风暴>");
            Performance.Adds(Performe(target != null ? target.transform : tile.transform));

            // With no target piece the square is computed from the tile's coordinates, otherwise
            // from the piece with the extra true flag.
            var enemys = target == null ? Piece.Calculateattackrange(Attacktypes.square, x, y) :
                                        Piece.Calculateattackrange(Attacktypes.square, target, true);

            if(target!=null)
                enemys.Add(target);
            // Sorting by Grid.Compare_Action_Ordre fixes the order in which the damage events are
            // queued.
            enemys.Sort(Grid.Compare_Action_Ordre);
            foreach (var en in enemys)
                GridEventManager.instance.EnQueueEvent(
                 new GridEvent_Damage() { Victim = en, source = this, Damage = 2, Damage_Types = parameterD });

        }


        IEnumerator Performe(Transform trs)
        {
            ParticleSystem particleObject = GameObject.Instantiate(particle) as ParticleSystem;	//生成预设体 
            particleObject.transform.position = trs.position + new Vector3(0, -1.4f, 0);

            particleObject.Play();
            // Performing is cleared 2.5 seconds in; the effect sits 1.4 units below the target and
            // is destroyed 30 seconds later.
            yield return new WaitForSeconds(2.5f);
            Performance.Performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(particleObject.gameObject, 30f));//延迟释放
            yield return null;
        }
    }
}

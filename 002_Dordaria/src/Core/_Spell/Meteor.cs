/*
 * Area spell in rings, aimed at a grid piece or a tile: a targeted piece takes 10 damage, pieces
 * in the square range around the centre take 5, and pieces the whole-map range reaches but the
 * square did not take 2. Each group is ordered by Ordre before its damage events are queued.
 */
using System;
using UnityEngine;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using System.Linq;
using Dordaria._GridEvent;
namespace  Dordaria.Core._Spell
{
    public class Meteor : Spell
    {
        public Meteor()
            : base()
        {

        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            Dordaria.Core._Tile.Tile tile = null;


            int x, y;

            if (p == null || p.Current_Postion != CardState.Grid)
            {
                tile = e.target as Dordaria.Core._Tile.Tile;
                if (tile == null)
                    return;
                x = tile.X;
                y = tile.Y;
            }
            else
            {
                x = p.X;
                y = p.Y;
            }

            Q.print("玩家" + e.Side + " 对 (" + x + "," + y + ")施放<" + Name_Depend_On_Language + ">");

            if (p != null)
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Damage() { Victim = p, Damage = 10, Damage_Types = parameterD, source = this });

            var enemys1 = Piece.Calculateattackrange(Attacktypes.square, x, y);

            // Each range entry's first element is used as the coordinate for Grid.Current's
            // indexer; entries whose lookup is null are dropped.
            var am1 = enemys1.Select(item => new { poss = item, mm = Grid.Current[item[0]] })
                .Where(a => a.mm != null).OrderBy(a => a.mm.Ordre).Select(a => a.mm);
            foreach (var en in am1)
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Damage()
                    {
                        Victim = en,
                        Damage = 5,
                        Damage_Types = parameterD,
                        source = this
                    });

            var enemys = Piece.Calculateattackrange(Attacktypes.wholemap, x, y);

            // am1 is a lazy LINQ query, so am1.Contains re-runs it for each candidate; excluding
            // its members keeps pieces already hit for 5 from also taking 2.
            var am2 = enemys.Select(item => new { poss = item, mm = Grid.Current[item[0]] })
                .Where(a => a.mm != null && !am1.Contains(a.mm)).OrderBy(a => a.mm.Ordre).Select(a => a.mm);

            foreach (var en in am2)
                GridEventManager.instance.EnQueueEvent(
                    new GridEvent_Damage()
                    {
                        Victim = en,
                        Damage = 2,
                        Damage_Types = parameterD,
                        source = this
                    });
        }
    }
}

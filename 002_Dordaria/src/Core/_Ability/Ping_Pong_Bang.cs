/*
 * Bounces a projectile diagonally across the 7 by 7 board from this piece when it enters the grid,
 * then explodes it. Pingpong walks the path on a snapshot of tile occupancy and records every step
 * as a PathEvent in patheventlist. Collectpiece turns every piece struck, and every piece caught
 * in the explosion, into one damage event. Performe replays the recorded path with tweens. Both
 * Collectpiece and Performe read patheventlist, so Pingpong must fill it first. The list is
 * cleared at each activation.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;


namespace Dordaria.Core._Ability
{
    public class Ping_Pong_Bang : Ability
    {
        /// <summary>
        /// Particle spawned where the projectile explodes.
        /// </summary>
        public ParticleSystem explot;

        public Ping_Pong_Bang()
        {
        }
        /// <summary>
        /// One step of the projectile: its cell (x, y) before moving, its direction (xd, yd) at
        /// that moment, the piece it bounced off if any, and whether this is the explosion step
        /// with its victims.
        /// </summary>
        class PathEvent
        {
            public Piece piecehit;
            public int x;
            public int y;
            public int xd;
            public int yd;
            public bool boom;
            public System.Collections.Generic.List<Piece> victimofexplo = new System.Collections.Generic.List<Piece>();
        }

        /// <summary>
        /// One recorded path per Pingpong call; it is read by both Collectpiece and Performe.
        /// </summary>
        System.Collections.Generic.List<System.Collections.Generic.List<PathEvent>> patheventlist = new System.Collections.Generic.List<System.Collections.Generic.List<PathEvent>>();

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {

            if (e is Dordaria._GridEvent.GridEvent_Piece_Enter_Grid)
            {
                var ex = (Dordaria._GridEvent.GridEvent_Piece_Enter_Grid)e;
                if (ex.ThePiece == Me)
                {
                    print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + "> ");
                    patheventlist.Clear();
                    // The projectile always starts heading in direction (+1, +1).
                    Pingpong(1, 1);
                    Collectpiece();
                    Dordaria.Animation.UIAnimation.Performance.Adds(Performe());
                }
            }
        }
        private void Pingpong(int xd, int yd)
        {
            // Occupancy snapshot: 1 where a tile holds a piece, 0 where it is empty. It is taken
            // once, so pieces moving or dying later do not change the path.
            int[,] map = new int[7, 7];
            Grid grid = Grid.Current;
            for (int x = 0; x < 7; x++)
                for (int y = 0; y < 7; y++)
                {
                    map[x, y] = grid.Tilelist[x, y].Piece == null ? 0 : 1;
                }


            int sx = Me.X;
            int sy = Me.Y;
            var Path = new System.Collections.Generic.List<PathEvent>();

            // Step budget: the check passes for values 10 down to 0, so the path gets at most 11
            // steps. When the budget runs out, the path is saved without an explosion.
            int compteur = 10;

            while (true)
            {
                if (compteur-- < 0)
                {
                    patheventlist.Add(Path);
                    return;
                }
                // The next x or y along the current direction would leave the 0 to 6 board.
                var outOfMap_x = sx + xd < 0 || sx + xd > 6;
                var outOfMap_y = sy + yd < 0 || sy + yd > 6;
                // An axis is blocked by the board edge or by an occupied neighbour; the map lookup
                // is skipped when that axis would leave the board.
                var Hit_wall_x = outOfMap_x || map[sx + xd, sy] == 1;
                var Hit_wall_y = outOfMap_y || map[sx, sy + yd] == 1;
                // The axis is blocked but not off the board, so the blocker is a piece.
                var hitpiece_x = !(Hit_wall_x == outOfMap_x);
                var hitpiece_y = !(Hit_wall_y == outOfMap_y);
                // Blocked on both axes, the projectile is cornered: the step is recorded and the
                // walk ends in the explosion.
                if (Hit_wall_x && Hit_wall_y)
                {
                    Path.Add(new PathEvent()
                    {
                        piecehit = null,
                        x = sx,
                        xd = xd,
                        y = sy,
                        yd = yd
                    });
                    break;
                }
                // Bounces off each blocked axis by flipping its direction. For example, at (6,3)
                // moving (+1,+1), x would reach 7, so xd becomes -1 and the step's piecehit is
                // null.
                if (Hit_wall_x || Hit_wall_y)
                {
                    if (Hit_wall_x)
                    {
                        Path.Add(new PathEvent()
                        {
                            piecehit = hitpiece_x ? grid.Tilelist[sx + xd, sy].Piece : null,
                            x = sx,
                            xd = xd,
                            y = sy,
                            yd = yd
                        });
                        xd = -xd;
                    }
                    if (Hit_wall_y)
                    {
                        Path.Add(new PathEvent()
                        {
                            piecehit = hitpiece_y ? grid.Tilelist[sx, sy + yd].Piece : null,
                            x = sx,
                            xd = xd,
                            y = sy,
                            yd = yd
                        });
                        yd = -yd;
                    }
                }

                else if (map[sx + xd, sy + yd] == 1)
                {
                    Path.Add(new PathEvent()
                    {
                        piecehit = grid.Tilelist[sx + xd, sy + yd].Piece,
                        x = sx,
                        xd = xd,
                        y = sy,
                        yd = yd
                    });
                    xd = -xd; yd = -yd;
                }
                else
                {
                    Path.Add(new PathEvent()
                    {
                        piecehit = null,
                        x = sx,
                        xd = xd,
                        y = sy,
                        yd = yd
                    });
                }
                // Moves only into an empty in-board cell; otherwise the projectile stays put and
                // tries again with its new direction on the next pass.
                if (sx + xd >= 0 && sx + xd <= 6 && sy + yd >= 0 && sy + yd <= 6 && map[sx + xd, sy + yd] == 0)
                {
                    sx = sx + xd;
                    sy = sy + yd;
                }
            }

            // The explosion covers the 3 by 3 block around the final cell; off-board and empty
            // cells are dropped.
            var positions = new System.Collections.Generic.List<IntPair>(){
                    new IntPair(sx - 1, sy + 1), new IntPair(sx - 1, sy), new IntPair(sx - 1, sy - 1),
                    new IntPair(sx, sy + 1), new IntPair(sx,sy ), new IntPair(sx, sy - 1),
                    new IntPair(sx + 1 , sy + 1), new IntPair(sx + 1, sy ), new IntPair(sx + 1, sy - 1) };
            positions.RemoveAll((v) =>
            {
                return v.x > 6 || v.x < 0 || v.y > 6 || v.y < 0 || Grid.Current.Tilelist[v.x, v.y].Piece == null;
            });
            // Victims are ordered by Grid.Compare_Action_Ordre, which sets their order in the
            // damage queue.
            positions.Sort(Grid.Compare_Action_Ordre);
            var victimofExplo = new System.Collections.Generic.List<Piece>();
            foreach (var v in positions)
            {
                victimofExplo.Add(Grid.Current.Tilelist[v.x, v.y].Piece);
            }

            Path.Add(new PathEvent()
            {
                piecehit = null,
                x = sx,
                xd = xd,
                y = sy,
                yd = yd,
                boom = true,
                victimofexplo = victimofExplo
            });
            patheventlist.Add(Path);
        }

        private void Collectpiece()
        {
            var list = new System.Collections.Generic.List<Piece>();

            int maxcount = 0;
            // Finds the longest path so that steps can be taken round-robin across paths by index.
            for (int i = 0; i < patheventlist.Count; i++)
            {
                maxcount = patheventlist[i].Count <= maxcount ? maxcount : patheventlist[i].Count;
            }

            for (int i = 0; i < maxcount; i++)
                for (int j = 0; j < patheventlist.Count; j++)
                {
                    // Paths shorter than index i throw when indexed; the empty catch skips them.
                    try
                    {
                        list.Add(patheventlist[j][i].piecehit);
                        foreach (var v in patheventlist[j][i].victimofexplo)
                        {
                            list.Add(v);
                        }
                    }
                    catch
                    {

                    }

                }
            // Drops the null piecehit of steps that hit only a wall or nothing.
            list.RemoveAll((x) =>
            {
                return x == null;
            });
            // Every occurrence deals 1 damage, so repeats are not merged. For example, bouncing
            // off A, then B, then exploding over C and A queues damage for A, B, C and A.
            for (int i = 0; i < list.Count; i++)
            {
                Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Damage()
                {
                    Victim = list[i],
                    Damage = 1,
                    source = this,
                    hurtanim = false,
                    Damage_Types = parameterD
                });
            }

        }

        IEnumerator Performe()
        {
            int cpt = 0;
            foreach (var sublist in patheventlist)
            {
                // One particle per path, starting at this piece and destroyed after 10 s.
                var offPart = GameObject.Instantiate(particle);
                offPart.transform.position = Me.transform.position;
                offPart.Play();
                StartCoroutine(GlobalConstants.DelayDestroy(offPart.gameObject, 10));
                Sequence seqPart = DOTween.Sequence();
                foreach (var v in sublist)
                {
                    // On the explosion step the trail stops, the blast plays at the final cell,
                    // the camera shakes, and each victim shakes.
                    if(v.boom)
                    {
                        seqPart.AppendCallback(()=> {
                            offPart.Stop();
                            var BoomPart = GameObject.Instantiate(explot);
                            StartCoroutine(GlobalConstants.DelayDestroy(BoomPart.gameObject, 10));
                            BoomPart.transform.position = (Vector3)(new Vector2(v.x,v.y));
                            BoomPart.Play();
                            Grid.Current.Gn.cams.transform.DOShakePosition(0.2f, new Vector3(0.4f, 0.4f), 30, 90, false).SetDelay(0.25f);
                        });
                        foreach (var p in v.victimofexplo)
                        {
                            seqPart.AppendCallback(() => {
                                p.transform.DOShakePosition(0.5f, new Vector3(0.15f, 0.15f), 30, 90, false).SetDelay(0.2f).Play();
                            });
                        }
                    }
                    else
                    {

                        // Grid coordinates are used directly as world positions; each step takes
                        // 0.1 s.
                        seqPart.Append(offPart.transform.DOMove((Vector3)new Vector2(v.x, v.y), 0.1f)).SetEase(Ease.Linear);
                        if (!(v.piecehit == null))
                        {
                            seqPart.AppendCallback(() =>
                            {
                                v.piecehit.transform.DOShakePosition(0.5f, new Vector3(0.15f, 0.15f), 30, 90, false).Play();
                            });
                        }

                        
                    }
                }
                // Each finished path bumps cpt; the coroutine waits for all paths before clearing
                // Performing.
                seqPart.AppendCallback(() =>
                {
                    cpt += 1;
                }).Play();
            }
            yield return new WaitUntil(() => cpt == patheventlist.Count);

            Dordaria.Animation.UIAnimation.Performance.Performing = false;
        }
    }
}

/*
 * Battle-cry blast: when its own piece enters the grid with a chosen target, it deals parameterY
 * to that target and parameterX to each piece in the square around it, all of damage type
 * parameterD. GetBattleCryTarget offers pieces of other sides, and Require_Battle_Cry_Target makes
 * a target mandatory. The blast performance is queued between the target's damage and the splash
 * damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using Dordaria._Selector;
using DG.Tweening;

namespace Dordaria.Core._Ability
{
    public class Pyroblast : Ability
    {
        public override void Excute(GridEvent e)
        {
                if (e is GridEvent_Piece_Enter_Grid)
                {
                    GridEvent_Piece_Enter_Grid ge = (GridEvent_Piece_Enter_Grid)e;
                    if (ge.ThePiece == Me)
                    {
                        // Returns early when no enemy exists anywhere on the map, before logging
                        // or reading the target.
                        List<List<IntPair>> sels = Me.SelectEnemys(Attacktypes.wholemap, true, false);
                        if (sels.Count <= 0)
                        {
                            return;
                        }
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + this.AbilityName + ">");
                        Piece target = ge.BattleCry_Target as Piece;
                        // A missing target, or one no longer on the grid, cancels the blast after
                        // the log line has already been written.
                        if (target == null || target.Current_Postion != CardState.Grid)
                            return;
                        // Neighbours of the target come from its own square selection. The first
                        // coordinate of each entry is the cell that takes splash damage.
                        sels = target.SelectPiece(Attacktypes.square, true, false);
                        List<IntPair> ips = new List<IntPair>();
                        foreach (List<IntPair> ip in sels)
                        {
                            ips.Add(ip[0]);
                        }
                        // Sorting by Grid.Compare_Action_Ordre makes the splash damage events
                        // enqueue in action order.
                        ips.Sort(Grid.Compare_Action_Ordre);


                        // The target's own damage is enqueued before any splash damage.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Damage()
                        {
                            Victim = target,
                            source = this,
                            AddDamage = 0,
                            Damage = parameterY,
                            Damage_Types = this.parameterD,
                        });
                        Performance.Adds(Performe(target));

                        foreach (IntPair ip in ips)
                        {
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Damage()
                            {
                                Victim = Grid.Current[ip],
                                source = this,
                                AddDamage = 0,
                                Damage = parameterX,
                                Damage_Types = this.parameterD,
                            });
                        }
                    }
                }

            }

        /// <summary>
        /// Builds a DOTween sequence: darken, shake the caster, raise its tile and play the
        /// particle at the target, punch the camera, then lighten. OnComplete clears
        /// Performance.Performing. The coroutine returns at once, and the particle object is
        /// destroyed 10 s later.
        /// </summary>
        IEnumerator Performe(Piece p)
        {
            Darkenscreen.Instance.Darken(0.5f);
            ParticleSystem part = GameObject.Instantiate(particle);
            part.transform.position = p.transform.position + new Vector3(0, 0, 0);
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() => { Darkenscreen.Instance.Darken(0.1f); })
                .Append(Me.transform.DOShakePosition(0.8f, 0.1f, 40, 60, false, true))
                .AppendCallback(() => { Me.Tile.transform.SetAsLastSibling(); part.Play(); })
                .Append(Grid.Current.Gn.cams.DOPunchPosition(new Vector3(0.4f, 0.4f, 0), 0.8f, 30))
                .AppendCallback(() => { Darkenscreen.Instance.Lighted(); })
                .OnComplete(() => { Performance.Performing = false; })
                                ;

            StartCoroutine(GlobalConstants.DelayDestroy(part.gameObject, 10));
            yield return null;
        }

        /// <summary>
        /// Lists every piece whose Side differs from the caster's, in the grid's order.
        /// </summary>
        public override List<ISelectableGridObject> GetBattleCryTarget(IntPair current_coordinate)
        {
            List<ISelectableGridObject> uiefobs = new List<ISelectableGridObject>();
            foreach (Piece p in Grid.Current.All_Pieces_Sorted_By_Order)
            {
                if (p.Side != Me.Side)
                {
                    uiefobs.Add(p);
                }
            }
            return uiefobs;
        }
        public override bool Require_Battle_Cry_Target
        {
            get
            {
                return true;
            }
        }

    }
}

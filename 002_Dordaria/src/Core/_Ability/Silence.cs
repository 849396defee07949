/*
 * When this piece enters the grid, strips every ability from each enemy in its square selection.
 * Excute gathers the pieces from every tile of every group and queues one GridEvent_Remove_Ability
 * for each ability on each of them.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Silence : Ability
    {
        public Silence() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
	            GridEvent_Piece_Enter_Grid Gp = e as GridEvent_Piece_Enter_Grid;
	            if (Gp.ThePiece == Me)
                {
                    List<List<IntPair>> enemys = Me.SelectEnemys(Attacktypes.square, true, true);
                    List<Piece> Enemypieces = new List<Piece>();
                    // Every tile of each group is scanned, not just the first, and tiles with no
                    // piece on them are skipped.
                    for (int i = 0; i < enemys.Count; i++)
                    {
                        for (int j = 0; j < enemys[i].Count; j++)
                        {
                            Piece P = Grid.Current[enemys[i][j]];
                            if (P != null)
                                Enemypieces.Add(P);
                        }
                    }
                    // With no enemies, nothing is logged and nothing is queued.
                    if (Enemypieces.Count <= 0)
                        return;
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">");

                    foreach (Piece P in Enemypieces)
                    {
                        // The abilities are copied into Pma first, so the loop below walks a fixed
                        // list even if P.Abilitylist.Ab changes while events are enqueued.
                        List<Ability> Pma = new List<Ability>();
                        foreach (Ability Ma in P.Abilitylist.Ab)
                        {
                            Pma.Add(Ma);
                        }
                        foreach (Ability Mb in Pma)
                        {
                            GridEventManager Gm = GridEventManager.instance;
                            GridEvent_Remove_Ability Gra = new GridEvent_Remove_Ability();
                            Gra.ThePiece = P;
                            Gra.TheAbility = Mb;
                            Gm.EnQueueEvent(Gra);
                        }
                    }
                }
            }
        }
    }
}

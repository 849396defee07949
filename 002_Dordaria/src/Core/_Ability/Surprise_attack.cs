/*
 * Deals random damage to a random enemy in range when its owner enters the grid. Excute gathers
 * the pieces at the coordinates from SelectEnemys, then rolls one die for the target and one for
 * the amount. It queues a damage event with this ability as source and parameterD as its damage
 * types.
 */
using System;
using System.Collections.Generic;

using Dordaria._GridEvent;

namespace Dordaria.Core._Ability
{
    public class Surprise_attack : Ability
    {

        public Surprise_attack()
        {
        }

        //x到y伤害，随机目标
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid gepeg = e as GridEvent_Piece_Enter_Grid;
                if (gepeg.ThePiece == Me)
                {
                    List<List<IntPair>> les =
                        (List<List<IntPair>>)Me.SelectEnemys(Attacktypes.square, true, false);//攻击范围
                    List<Piece> lps = new List<Piece>();
                    for (int i = 0; i < les.Count; i++)
                    {
                        for (int j = 0; j < les[i].Count; j++)
                        {
                            // Empty coordinates are skipped. If none holds a piece, nothing is
                            // logged or queued.
                            if (Grid.Current[les[i][j]] != null)
                            {
                                lps.Add(Grid.Current[les[i][j]]);
                            }
                        }
                    }
                    if (lps.Count <= 0)
                    {
                        return;
                    }
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">", CustomPrint.Q.PrintType.BL);
                    int dice = Rand.Current.Next();
                    int dice2 = Rand.Current.Next();
                    // The amount spans parameterX to parameterY inclusive. X = 2 and Y = 4 give 3
                    // values, and dice2 = 10 yields 2 + 10 % 3 = 3.
                    int num = parameterX + (dice2 % (parameterY - parameterX + 1));
                    Piece p = lps[dice % lps.Count];
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")对" + p.Piecename + "(" + p.X + "," + p.Y + ")造成" + num + "点伤害", CustomPrint.Q.PrintType.BL);

                    //造成伤害
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Damage()
                    {
                        Victim = p,
                        source = this,
                        Damage = num,
                        Damage_Types = parameterD
                    });

                }
            }
        }
    }

}

/*
 * When this piece enters the grid, queues ParameterX battle actions for it, each as a separate
 * GridEvent_Piece_Battle_Action.
 */
using UnityEngine;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sneak : Ability
    {
        public Sneak() : base() { }
        
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid Gp = e as GridEvent_Piece_Enter_Grid;
	            if (Gp.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    // ParameterX 2 queues two actions, and zero or a negative value queues none.
                    for (int i = 0; i < ParameterX; i++)
                    {
                        GridEventManager Gm = GridEventManager.instance;
                        GridEvent_Piece_Battle_Action GpbA = new GridEvent_Piece_Battle_Action();
                        GpbA.ThePiece = Me;
                        Gm.EnQueueEvent(GpbA);
                    }
                }
            }
        }
    }
}

/*
 * Gives this piece Sneaky whenever it lacks it, checked at every recover event and when this piece
 * enters the grid. The add is queued as a GridEvent_Add_Ability<Sneaky> with this ability as
 * source.
 */
using UnityEngine;
using Dordaria.Core._Spell;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sneaky_Master : Ability
    {
        public Sneaky_Master() : base() { }
        
        public override void Excute(GridEvent e)
        {
            // && binds tighter than ||, so any recover event qualifies, but an entry event
            // qualifies only when the entering piece is this one.
            if (e is GridEvent_Recover || e is GridEvent_Piece_Enter_Grid && ((GridEvent_Piece_Enter_Grid)e).ThePiece == Me)
            {
                if (!Me.Abilitylist.Exist<Sneaky>())
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<" + AbilityName + ">");
                    GridEventManager Gm = GridEventManager.instance;
                    GridEvent_Add_Ability<Sneaky> Gpa = new GridEvent_Add_Ability<Sneaky>();
                    Gpa.ThePiece = Me;
                    Gpa.source = this;
                    Gm.EnQueueEvent(Gpa);
                }
            }
        }
    }
}

/*
 * Frozen acts on its own piece's entry and queues one permanent Slow for each piece on the other
 * side, anywhere on the grid.
 */
using Dordaria._GridEvent;
using UnityEngine;

//冰结：登场时，使场上的对方眷属减速

namespace Dordaria.Core._Ability
{
    public class Frozen : Ability
    {
        public Frozen() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Enter_Grid)
            {
                GridEvent_Piece_Enter_Grid _e = (GridEvent_Piece_Enter_Grid)e;

                if (_e.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename +"(" + Me.X +","+Me.Y+")结算<"+AbilityName+">");
                    // The predicate filters by side only, so range and position play no part. An
                    // empty enemy side queues nothing.
                    foreach(Piece p in Grid.Current[x => x.Side != Me.Side])
                    {
                        GridEventManager manager = GridEventManager.instance;
                        GridEvent_Add_Ability<Slow> event_ = new GridEvent_Add_Ability<Slow>();
                        event_.ThePiece = p;
                        // temporary is false, so each Slow is queued as a lasting effect, unlike
                        // Focus's buff.
                        event_.temporary = false;
                        event_.source = this;
                        manager.EnQueueEvent(event_);
                    }
                }
            }
        }
    }
}

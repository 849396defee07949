/*
 * Turns a mineral tile into a general tile once a piece moves onto it. OnPieceChange queues a
 * tile-effect event carrying [old, new] pieces. When Excute sees a non-null new piece, it queues a
 * transformation to Tile.General; a piece leaving, where the new piece is null, changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Tile
{
    public class Mineral_Tile :Tile
    {
        public Mineral_Tile()
        {

        }


        protected override void OnPieceChange(Piece oldp, Piece newp)
        {
            GridEvent_TileEffect ev = new GridEvent_TileEffect
            {
                TheTile = this,
                addition_parameter = new List<object>(),
                Parameter_event = null
            };

            // Slot order [old, new] matters because Excute reads only slot 1.
            ev.addition_parameter.Add(oldp);
            ev.addition_parameter.Add(newp);


            ev.Parameter_event = ev;
            GridEventManager.instance.EnQueueEvent(ev);
        }

        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            if (e is GridEvent_TileEffect)
            {

                GridEvent_TileEffect ev = e as GridEvent_TileEffect;

                if (ev.addition_parameter != null)
                {
                    Piece new_p = ev.addition_parameter[1] as Piece;


                    if (new_p != null)
                    {

                        // Queued rather than applied during the current event; the target type is
                        // the general tile.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
                        {
                           
                            TheTile = this,
                            TileType = Tile.General
                        });


                    }
                }

               
            }
        }
    }
}

/*
 * A tile that wears out under use. Each time its occupant takes damage, and at each battle phase
 * end while it is occupied, a queued tile effect removes one point of tile_hp. At zero, the tile
 * turns itself into an Abyss tile through a transformation event.
 */
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Tile
{
    public class Trap_Hole_Tile : Tile
    {
        /// <summary>
        /// Per-instance counter decremented by Excute; with the default of 1, the first trigger
        /// already converts the tile.
        /// </summary>
        [SerializeField]
        [Tooltip("地形初始生命值")]
        private int tile_hp = 1;

        public Trap_Hole_Tile()
        {
        }

        public override void Register()
        {
            GridEvent_Damage.instance.RegisterAfter(this);
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }

        public override void DisRegister()
        {
            GridEvent_Damage.instance.DisregisterAfter(this);
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage damage = e as GridEvent_Damage;
                // Only damage dealt to the piece on this tile counts; damage elsewhere on the grid
                // is ignored.
                if (damage.Victim == Piece)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        triggerType = TriggerType.After,
                        Parameter_event = damage
                    });
                }
            }
            else if (e is GridEvent_After_Battle_Phase_End)
            {
                if (Piece != null)
                {
                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        triggerType = TriggerType.After,
                        Parameter_event = e
                    });
                }
            }
        }

        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            // The conditions are checked again because the effect runs from the queue; any other
            // event type returns without touching tile_hp.
            if (e is GridEvent_Damage)
            {
                GridEvent_Damage damage = e as GridEvent_Damage;
                if (damage.Victim != Piece)
                {
                    return;
                }
            }
            else if (e is GridEvent_After_Battle_Phase_End)
            {
                if (Piece == null)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            // Example with tile_hp 2: the first trigger leaves 1, and the second leaves 0 and
            // queues the transformation.
            if ((--tile_hp) <= 0)
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
                {
                    TheTile = this,
                    TileType = Abyss
                });
            }
        }
    }
}

/*
 * Watches the end of each battle phase. When a piece stands on the tile, it logs the trigger and
 * queues a GridEvent_TileEffect carrying the phase-end event; nothing happens for an empty tile.
 */
using Dordaria._GridEvent;

namespace Dordaria.Core._Tile
{
    public class Turret_Tile : Tile
    {
        public Turret_Tile() : base()
        {
        }


        /// <summary>
        /// Registered by Tile.Init and removed by DisRegister before the tile is replaced; without
        /// it, AfterEvent receives no phase-end events.
        /// </summary>
        public override void Register()
        {
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }

        public override void DisRegister()
        {
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {
                GridEvent_After_Battle_Phase_End after_Battle_Phase_End = e as GridEvent_After_Battle_Phase_End;
                if (Piece != null)
                {
                    CustomPrint.Q.print(Description.Name + "(" + x + "," + y + ") 触发效果，目标:" + Piece.Piece_Name_Depend_On_Language + "(" + Piece.X + "," + Piece.Y + ")", CustomPrint.Q.PrintType.information);
                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = after_Battle_Phase_End
                    });
                }
            }
        }
    }
}

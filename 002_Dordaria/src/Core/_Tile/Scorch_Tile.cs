/*
 * Damages the occupant of a scorch tile at the end of each battle phase. AfterEvent queues a
 * tile-effect event wrapping the phase-end event when the tile is occupied. The phase-end branch
 * of Excute then queues a GridEvent_Damage of Scorch_damage, with this tile as source.
 */
using Dordaria._GridEvent;
using UnityEngine;


namespace Dordaria.Core._Tile
{
    public class Scorch_Tile : Tile
    {

        [SerializeField]
        [Tooltip("回合结束时将会受到的伤害")]
        private int Scorch_damage = 1;

        [SerializeField]
        [Tooltip("转变成熔岩所需要受到的伤害")]
        private int fire_damage_request = 3;


        public Scorch_Tile()
        {

        }

        public override void Register()
        {
            // Subscribes only to the after battle phase end event, so this tile adjusts no
            // incoming damage.
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
            return;
        }
        public override void DisRegister()
        {
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
            return;
        }

       
        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {

                GridEvent_After_Battle_Phase_End ev = e as GridEvent_After_Battle_Phase_End;

                // An empty tile queues nothing.
                if (Piece != null)
                {
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 触发灼烧效果，目标:{Piece.Piece_Name_Depend_On_Language}({Piece.X},{Piece.Y})");


                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = ev
                    });
                }
            }
        }


        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {

                // Checked again because the queued tile effect may run after the occupant has
                // left.
                if (Piece != null)
                {

                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 发动灼烧效果");

                    // Damage_Types is left at whatever GridEvent_Damage initialises it to, unlike
                    // the fire-typed lava and spike burns; with the default, this deals 1 damage.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Damage
                    {

                        Victim = Piece,

                        source = this,

                        Damage = Scorch_damage

                    });
                }
            }
            return;
        }


    }
}

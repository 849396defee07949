/*
 * Damages the occupant of a spike tile at the end of each battle phase. AfterEvent queues a
 * tile-effect event wrapping the phase-end event when the tile is occupied. The phase-end branch
 * of Excute then queues a GridEvent_Damage of spike_damage, typed fire, against whatever piece is
 * on the tile at that time.
 */
using System.Collections.Generic;
using Dordaria._GridEvent;
using UnityEngine;


namespace Dordaria.Core._Tile
{
    public class Spike_Tile : Tile
    {

        [SerializeField]
        [Tooltip("回合结束时将会受到的伤害")]
        private int spike_damage = 1;


        public Spike_Tile()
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
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 触发戳戳戳效果，目标:{Piece.Piece_Name_Depend_On_Language}({Piece.X},{Piece.Y})");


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

                // Checked again since the occupant may have changed or left between queueing and
                // execution.
                if (Piece != null)
                {

                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 发动戳戳戳效果");

                    // Fire-typed, so any damage handler that checks DamageType.fire treats this
                    // hit as fire; with the default, it deals 1 damage.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Damage
                    {

                        Victim = Piece,

                        source = this,

                        Damage = spike_damage,

                        Damage_Types = new System.Collections.Generic.List<DamageType>
                        {
                            DamageType.fire
                        }


                    });
                }
            }
            return;
        }
    }
}

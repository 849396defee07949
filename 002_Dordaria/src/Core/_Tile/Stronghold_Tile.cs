/*
 * Rewards holding this tile: after each battle phase ends, an occupying piece triggers a queued
 * tile effect, and when that effect runs the occupant is healed and the opposing hero is damaged.
 * AfterEvent only detects and enqueues, and Excute does the work, so both steps must agree on the
 * conditions.
 */
using Dordaria.Core;
using Dordaria.Core._Ability;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.Core._Tile
{
    public class Stronghold_Tile : Tile
    {
        /// <summary>
        /// Health restored to the occupying piece each time the effect runs; it is set per prefab
        /// in the inspector.
        /// </summary>
        [SerializeField]
        [Tooltip("回合结束时将会回复的生命值")]
        private int heal = 3;

        [SerializeField]
        [Tooltip("回合结束时对敌方英雄造成的伤害")]
        private int dmg = 1;

        public Stronghold_Tile()
        {
        }

        /// <summary>
        /// Called by Tile.Init; without this subscription AfterEvent never sees the phase-end
        /// event.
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

        /// <summary>
        /// The phase-end type and the occupancy are checked again because this runs later from the
        /// queue, when the occupant may have changed or left.
        /// </summary>
        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            if (e is GridEvent_After_Battle_Phase_End && Piece != null)
            {
                CustomPrint.Q.print(Description.Name + "(" + x + "," + y + ") 发动效果", CustomPrint.Q.PrintType.information);
                GridEventManager.instance.EnQueueEvent(new GridEvent_Heal
                {
                    Target = Piece,
                    source = this,
                    Value = this.heal
                });
                // Side is treated as 0 or 1, so 1 - Side picks the other player: a side-0 occupant
                // hits hero 1, and a side-1 occupant hits hero 0.
                GridEventManager.instance.EnQueueEvent(new GridEvent_Hero_Damage
                {
                    TheHero = Grid.Current.GetHero_By_Side(1 - Piece.Side),
                    damage = this.dmg,
                    source = this
                });
            }
        }
    }
}

/*
 * Makes a lava tile raise fire damage and lower ice damage dealt to its occupant, burn the
 * occupant at each battle phase end, and flag its own cell in target checks. BeforeEvent runs a
 * tile-effect event at once so that Excute edits an incoming damage event in place. AfterEvent
 * queues a tile-effect event wrapping the phase-end event. The phase-end branch of Excute then
 * queues fire damage of burn_damage against the current occupant.
 */
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.Core._Tile
{
    public class Lava_Tile : Tile
    {

        [SerializeField]
        [Tooltip("受到火焰伤害时的增加的伤害")]
        private int fire_damage_add = 5;


        [SerializeField]
        [Tooltip("受到冰冻伤害时的减少的伤害")]
        private int ice_damage_minus = 5;

        [SerializeField]
        [Tooltip("回合结束时将会受到的火焰伤害")]
        private int burn_damage = 5;

        public Lava_Tile()
        {

        }

        public override void Register()
        {
            // Before damage events for the modifiers, after battle phase end for the burn;
            // DisRegister removes the same two.
            GridEvent_Damage.instance.RegisterBefore(this);
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
            return;
        }
        public override void DisRegister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
            return;
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {

                GridEvent_After_Battle_Phase_End ev = e as GridEvent_After_Battle_Phase_End;

                // An empty tile queues nothing.
                if(Piece != null)
                {
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 触发灼烧效果，目标:{Piece.Piece_Name_Depend_On_Language}({Piece.X},{Piece.Y})");


                    // Queued instead of applied now; Excute checks Piece again, so if the tile is
                    // empty by the time it runs, no damage is queued.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = ev
                    });
                }
            }
        }

        public override void BeforeEvent(GridEvent e)
        {
            //受到伤害
            if (e is GridEvent_Damage)
            {

                GridEvent_Damage ev = e as GridEvent_Damage;

                if (ev.Victim == Piece)
                {
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 触发受到伤害效果");

                    GridEvent_TileEffect ev_te = new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = ev
                    };

                    // Executed synchronously so the adjustment lands on the damage event before it
                    // resolves.
                    ev_te.Excute();
                }

            }

            return;
        }


        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            if(e is GridEvent_Damage)
            {

                GridEvent_Damage ev = e as GridEvent_Damage;

                if(ev.Victim == Piece)
                {

                    //受到的火焰伤害增加
                    if (ev.Damage_Types.Contains(DamageType.fire))
                    {

                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的火焰伤害增加了{fire_damage_add}点");

                        // With defaults, 3 fire damage becomes 8, 3 ice damage becomes −2, and a 3
                        // fire+ice hit ends at 3 + 5 − 5 = 3.
                        ev.Damage += fire_damage_add;
                    }


                    //受到的冰冻伤害减少
                    if (ev.Damage_Types.Contains(DamageType.ice))
                    {
                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的冰冻伤害减少了{ice_damage_minus}点");

                        ev.Damage -= ice_damage_minus;
                    }

                }

            }
            
            else if (e is GridEvent_After_Battle_Phase_End)
            {

                if (Piece != null)
                {

                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 发动灼烧效果");

                    // The burn is itself a fire-typed GridEvent_Damage; if it reaches this tile's
                    // BeforeEvent like other damage events, the fire bonus applies as well, so 5
                    // burn lands as 10 with defaults.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Damage
                    {

                        Victim = Piece,

                        source = this,

                        Damage = burn_damage,

                        Damage_Types = new System.Collections.Generic.List<DamageType>
                        {
                            DamageType.fire
                        }


                    });
                }
            }
            return;
        }

        /// <summary>
        /// Adds Tile.Lava to this cell's refusal reasons after the base check runs; mat must cover
        /// index [x,y].
        /// </summary>
        public override void JugeAvailable(AvailableTargetJugement[,] mat)
        {
            base.JugeAvailable(mat);

            mat[x,y].refuse_raison.Add(Tile.Lava);
        }



    }
}

/*
 * Makes a river tile lower fire damage and raise lightning damage to its occupant, turn into a
 * glacier after a strong enough ice hit, and give its occupant a Slow ability. BeforeEvent edits
 * the damage event directly, with no intermediate tile-effect event, and queues the
 * transformation. OnPieceChange queues a tile-effect event carrying [old, new] pieces. Excute
 * removes the Slow last granted from the old piece and grants a new one, storing it through a
 * callback.
 */
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Core._Ability;

namespace Dordaria.Core._Tile
{
    public class River_Tile : Tile
    {

        [SerializeField]
        [Tooltip("受到火焰伤害时的减少的伤害")]
        private int fire_damage_minus = 1;


        [SerializeField]
        [Tooltip("受到雷电伤害时的增加的伤害")]
        private int lightning_damage_add = 1;

        [SerializeField]
        [Tooltip("转化成冰川需要受到的单次冰系伤害")]
        private int ice_damage_request = 3;

        /// <summary>
        /// Slow ability last granted. It is filled in by the add-ability callback and read when the
        /// occupant leaves.
        /// </summary>
        private Ability previous_slow;
        public River_Tile()
        {

        }

        public override void Register()
        {
            // Only before damage events are subscribed; Slow handling is driven by OnPieceChange,
            // not by a registration.
            GridEvent_Damage.instance.RegisterBefore(this);
            return;
        }
        public override void DisRegister()
        {
            GridEvent_Damage.instance.DisregisterBefore(this);
            return;
        }

        
        public override void BeforeEvent(GridEvent e)
        {
            //受到伤害
            if (e is GridEvent_Damage)
            {

                GridEvent_Damage ev = e as GridEvent_Damage;

                // Changes apply in order: fire, then lightning, then the ice threshold, so the
                // threshold sees the amount as already adjusted.
                if (ev.Victim == Piece)
                {
                    //受到的火焰伤害减少
                    if (ev.Damage_Types.Contains(DamageType.fire))
                    {

                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的火焰伤害减少了{fire_damage_minus}点");

                        ev.Damage -= fire_damage_minus;
                    }


                    //受到的雷电伤害增加
                    if (ev.Damage_Types.Contains(DamageType.Lightning))
                    {
                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的冰冻伤害增加了{lightning_damage_add}点");

                        ev.Damage += lightning_damage_add;
                    }


                    if (ev.Damage_Types.Contains(DamageType.ice))
                    {

                        //转化成冰川

                        if (ev.Damage >= ice_damage_request)
                        {

                            // Compares the amount after the edits above. With default 3, an ice
                            // hit of 3 qualifies and 2 does not; a 4 fire+ice hit is first reduced
                            // to 3 and still qualifies.
                            CustomPrint.Q.print($"{Description.Name}({x},{y})转化成冰川", CustomPrint.Q.PrintType.highlight);

                            // Queued rather than applied inside this damage event.
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
                            {
                                TheTile = this,
                                TileType = Tile.Glacier
                            });
                        }
                    }

                }
            }

            return;
        }

        protected override void OnPieceChange(Piece oldp, Piece newp)
        {
            // Same [old, new] packing as the other tiles; Excute reads slot 0 as the old piece and
            // slot 1 as the new one.
            GridEvent_TileEffect ev = new GridEvent_TileEffect
            {
                TheTile = this,
                addition_parameter = new System.Collections.Generic.List<object>(),
                Parameter_event = null
            };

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

                    //变化减速
                    Piece old_p = ev.addition_parameter[0] as Piece;
                    Piece new_p = ev.addition_parameter[1] as Piece;


                    //先清除之前留下来的减速

                    if (old_p != null)
                    {

                        // The removal is queued ahead of the new add, so the old Slow is removed
                        // first in queue order.
                        if (previous_slow != null)
                        {
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
                            {
                                ThePiece = old_p,
                                TheAbility = previous_slow
                            });


                        }

                    }

                    if (new_p != null)
                    {

                        // The callback overwrites previous_slow with the new instance when the add
                        // event runs.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Slow>
                        {
                            ThePiece = new_p,
                            source = this,
                            callback = (Ability ab) =>
                            {
                                previous_slow = ab;

                            }

                        });

                    }
                }
            }

        }
    }
}

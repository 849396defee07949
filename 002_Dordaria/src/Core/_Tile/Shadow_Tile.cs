/*
 * Gives the occupant of a shadow tile Stealthy and Sneaky abilities while it stands there, and
 * turns the tile into a general tile after a strong enough holy hit on the occupant. OnPieceChange
 * queues a tile-effect event carrying [old, new] pieces. Excute removes both abilities last
 * granted from the old piece and queues both for the new one, and each add event's callback stores
 * its instance. BeforeEvent compares holy damage against holy_damage_request and queues the
 * transformation.
 */
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Core._Ability;

namespace Dordaria.Core._Tile
{
    public class Shadow_Tile :Tile
    {

        [SerializeField]
        [Tooltip("转化成冰川需要受到的单次冰系伤害")]
        private int holy_damage_request = 2;

        /// <summary>
        /// Sneaky instance last granted, set by the Sneaky add callback; it is removed from the
        /// departing piece if non-null.
        /// </summary>
        private Ability previous_sneaky;

        /// <summary>
        /// Stealthy instance last granted, set by the Stealthy add callback; it is removed
        /// independently of the Sneaky one.
        /// </summary>
        private Ability previous_steathy;
        public Shadow_Tile()
        {

        }

        public override void Register()
        {
            // Only before damage events are subscribed; the ability handling is driven by
            // OnPieceChange.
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

                if (ev.Victim == Piece && ev.Damage_Types.Contains(DamageType.holy))
                {
                    // Uses the amount as it stands at this point. With default 2, a holy hit of 2
                    // transforms the tile and 1 does not; this handler never changes ev.Damage.
                    if(ev.Damage >= holy_damage_request)
                    {

                        CustomPrint.Q.print($"{Description.Name}({x},{y})转化成冰川", CustomPrint.Q.PrintType.highlight);

                        // Queued rather than applied inside the damage event; the target type is
                        // the general tile.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Tile_Transformation
                        {
                            TheTile = this,
                            TileType = Tile.General
                        });
                    }
                    

                   
                }
            }

            return;
        }

        protected override void OnPieceChange(Piece oldp, Piece newp)
        {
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

                    //变化潜行和隐身
                    Piece old_p = ev.addition_parameter[0] as Piece;
                    Piece new_p = ev.addition_parameter[1] as Piece;


                    //先清除之前留下来的潜行和隐身

                    if (old_p != null)
                    {

                        // Both removals target the departing piece and are queued before the new
                        // adds, so they come first in queue order.
                        if (previous_sneaky != null)
                        {
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
                            {
                                ThePiece = old_p,
                                TheAbility = previous_sneaky
                            });


                        }

                        if (previous_steathy != null)
                        {
                            GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability
                            {
                                ThePiece = old_p,
                                TheAbility = previous_steathy
                            });


                        }

                    }

                    //添加潜行和隐身
                    if (new_p != null)
                    {

                        
                        //潜行
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Stealthy>
                        {
                            ThePiece = new_p,
                            source = this,
                            callback = (Ability ab) =>
                            {
                                // The Stealthy instance goes into previous_steathy and the Sneaky
                                // one into previous_sneaky; this pairing must match the removals
                                // above.
                                previous_steathy = ab;

                            }

                        });

                        //隐身

                        GridEventManager.instance.EnQueueEvent(new GridEvent_Add_Ability<Sneaky>
                        {
                            ThePiece = new_p,
                            source = this,
                            callback = (Ability ab) =>
                            {
                                previous_sneaky = ab;

                            }

                        });

                    }
                }
            }


        }
    }
}

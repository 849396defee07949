/*
 * Makes a glacier tile change damage dealt to its occupant, give that occupant a Slow ability, and
 * count the battle phases an unchanged occupant stays on it. Damage events reach BeforeEvent,
 * which runs a tile-effect event at once so that Excute adjusts the damage amount before it
 * resolves. An occupant change in OnPieceChange queues a tile-effect event carrying [old, new]
 * pieces. Excute then removes the Slow this tile last granted and queues a new one, storing it
 * through a callback in previous_slow. AfterEvent, at each battle phase end, counts
 * frozen_time_last down while the same piece stays and, at zero, queues a tile-effect event tagged
 * with the string frozen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;
using Dordaria.Core._Ability;

namespace Dordaria.Core._Tile
{
    public class Glacier_Tile : Tile
    {
        [SerializeField]
        [Tooltip("受到火焰伤害时的减少的伤害")]
        private int fire_damage_minus = 1;

        [SerializeField]
        [Tooltip("受到冰冻伤害时的增加的伤害")]
        private int ice_damage_add = 2;

        [SerializeField]
        [Tooltip("距离上方随从被冰封剩余的时间")]
        private int frozen_time_last = 5;

        /// <summary>
        /// Slow ability this tile last granted. It is set by the add-ability callback only when
        /// that queued event runs, so it stays null until then and any removal before that point is
        /// skipped.
        /// </summary>
        private Ability previous_slow;

        /// <summary>
        /// Occupant recorded at the previous phase end, compared against Piece at the next one.
        /// </summary>
        private Piece previous_piece;



        public Glacier_Tile()
        {

        }

        /// <summary>
        /// Subscribes before damage events so damage can be adjusted before it lands, and after
        /// battle phase end events for the freeze countdown; DisRegister must undo the same two
        /// subscriptions.
        /// </summary>
        public override void Register()
        {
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

        /// <summary>
        /// Packs the change as addition_parameter [old, new] and queues it instead of acting at
        /// once; Excute reads slot 1 to tell this apart from the frozen event, so the order of the
        /// two Adds matters.
        /// </summary>
        protected override void OnPieceChange(Piece oldp, Piece newp)
        {
            GridEvent_TileEffect ev = new GridEvent_TileEffect
            {
                TheTile = this,
                addition_parameter = new List<object>(),
                Parameter_event = null
            };

            ev.addition_parameter.Add(oldp);
            ev.addition_parameter.Add(newp);


            ev.Parameter_event = ev;
            GridEventManager.instance.EnQueueEvent(ev);
        }

        public override void BeforeEvent(GridEvent e)
        {
            //受到伤害
            if (e is GridEvent_Damage)
            {

                GridEvent_Damage ev = e as GridEvent_Damage;

                // Only damage aimed at the current occupant is handled; while the tile is empty,
                // Piece is null and matches only a null Victim.
                if (ev.Victim == Piece)
                {
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 触发受到伤害效果");

                    GridEvent_TileEffect ev_te = new GridEvent_TileEffect
                    {
                        TheTile = this,
                        Parameter_event = ev
                    };

                    // Executed synchronously rather than queued, so the damage change lands on
                    // this same damage event before it resolves; Parameter_event carries the
                    // damage event that the GridEvent_Damage branch of Excute edits.
                    ev_te.Excute();
                }

            }

            return;
        }

        

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_After_Battle_Phase_End)
            {

                //冰封回合检测
                if (Piece != null && Piece == previous_piece)
                {
                    // Logs before decrementing. With the default 5, the first phase end after a
                    // piece arrives only records it; the next five each log and decrement (5→4 …
                    // 1→0), and the fifth of those queues the frozen event.
                    CustomPrint.Q.print($"{Description.Name}({x},{y}) 上的单位没有变化，距离被被封还有{frozen_time_last}回合");

                    if (--frozen_time_last <= 0)
                    {

                        GridEvent_TileEffect ev_te = new GridEvent_TileEffect
                        {
                            TheTile = this,
                            Parameter_event = null
                        };
                        // Slot 1 holds the string frozen instead of a Piece, and Excute checks
                        // that type to choose the freeze branch.
                        ev_te.addition_parameter = new List<object>();

                        ev_te.addition_parameter.Add(Piece);
                        ev_te.addition_parameter.Add("frozen");


                        ev_te.Parameter_event = ev_te;
                        GridEventManager.instance.EnQueueEvent(ev_te);

                    }//冻回合更新
                }
                // Recorded at every phase end, including when Piece is null, so the countdown only
                // advances across consecutive phase ends that see the same piece.
                previous_piece = Piece;
            }
        }


        public override void Excute(GridEvent e, TriggerType triggerType)
        {
            if (e is GridEvent_TileEffect)
            {
                
                GridEvent_TileEffect ev = e as GridEvent_TileEffect;

                if (ev.addition_parameter != null)
                {


                    //变化减速
                   if( ! (ev.addition_parameter[1] is string))
                    {
                        // For occupant changes, slot 1 is a Piece or null; null is not a string,
                        // so a piece leaving the tile empty still takes this branch.
                        Piece old_p = ev.addition_parameter[0] as Piece;
                        Piece new_p = ev.addition_parameter[1] as Piece;


                        //先清除之前留下来的减速

                        if (old_p != null)
                        {

                            // The removal targets the departing piece and is queued before the new
                            // Slow, so the old Slow is removed first in queue order; previous_slow
                            // is only overwritten later, by the add callback.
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

                        // The granted ability instance is only known when the queued add event
                        // runs, so the callback stores it for the next removal.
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
                    }//变化减速

                    //冰封生效临时方案
                    else if(ev.addition_parameter[1] as string == "frozen")
                    {
                        // The freeze branch prints a highlighted log line when slot 0 is a Piece
                        // and applies nothing else.
                        Piece obj = ev.addition_parameter[0] as Piece;

                        if (obj != null)
                        {
                            CustomPrint.Q.print("#################冰封", CustomPrint.Q.PrintType.highlight);
                        }
                    }//冰封


                }

            }

            else if (e is GridEvent_Damage)
            {
                GridEvent_Damage ev = e as GridEvent_Damage;

                if(ev.Victim == Piece)
                {

                    //受到的火焰伤害减少
                    if (ev.Damage_Types.Contains(DamageType.fire))
                    {

                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的火焰伤害减少了{fire_damage_minus}点");

                        // Fire and ice are checked independently, so damage with both types gets
                        // both changes: with defaults, 4 fire+ice damage becomes 4 − 1 + 2 = 5.
                        ev.Damage -= fire_damage_minus;
                    }


                    //受到的冰冻伤害增加
                    if (ev.Damage_Types.Contains(DamageType.ice))
                    {
                        CustomPrint.Q.print($"{Piece.Piecename}({Piece.X},{Piece.Y}) 受到{Description.Name}效果，受到的冰冻伤害增加了{ice_damage_add}点");

                        ev.Damage += ice_damage_add;
                    }

                }

            }

            
            return;
        }
    }
}

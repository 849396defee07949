/*
 * Keeps this piece asleep: each of its battle actions is cancelled, and damage to it wakes it by
 * removing the ability, unless that damage comes from a piece that has Night_Mare. Both events are
 * hooked in their before-phase. For a battle action, BeforeEvent runs a GridEvent_Apply_Ability at
 * once and Excute marks the action unsuccessful. For damage, BeforeEvent queues the apply event
 * and Excute later queues the removal, so waking takes two queued steps.
 */
using UnityEngine;
using Dordaria._GridEvent;
namespace Dordaria.Core._Ability
{
    public class Sleeping : Ability
    {
        public Sleeping() : base() { }
        
        /// <summary>
        /// The branch is chosen only by the type of e, and each branch first checks that this piece
        /// is the one involved.
        /// </summary>
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Piece_Battle_Action)
            {
                GridEvent_Piece_Battle_Action Pb = e as GridEvent_Piece_Battle_Action;
                if (Pb.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">，跳过本次攻击");
                    // Setting successful to false is the whole effect; the ability stays, so later
                    // actions are skipped as well.
                    Pb.successful = false;
                }
            }
            else if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                if (Gdm.Victim == Me)
                {
                    // Any non-piece source wakes the piece, and a piece source wakes it only if it
                    // lacks Night_Mare. The test is made again here because the apply event was
                    // queued, and it runs later than the check in BeforeEvent.
                    if (!(Gdm.source is Piece) || !(Gdm.source as Piece).Abilitylist.Exist<Night_Mare>())
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                        GridEventManager Gm = GridEventManager.instance;
                        GridEvent_Remove_Ability Gra = new GridEvent_Remove_Ability();
                        Gra.TheAbility = this;
                        Gra.ThePiece = Me;
                        // The removal is queued too, so the ability stays on the piece until that
                        // event runs.
                        Gm.EnQueueEvent(Gra);
                    }
                }
            }
        }
        /// <summary>
        /// The attack skip is applied at once, before the action. Waking is queued, so it runs
        /// after the damage.
        /// </summary>
        public override void BeforeEvent(GridEvent e)
        {
            if (e is GridEvent_Piece_Battle_Action)
            {
                GridEvent_Piece_Battle_Action Pb = e as GridEvent_Piece_Battle_Action;
                if (Pb.ThePiece == Me)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                    GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                    Gp.TheAbility = this;
                    Gp.Parameter_event = e;
                    Gp.Excute();
                }
            }
            else if (e is GridEvent_Damage)
            {
                GridEvent_Damage Gdm = e as GridEvent_Damage;
                if (Gdm.Victim == Me)
                {
                    if (!(Gdm.source is Piece) || !(Gdm.source as Piece).Abilitylist.Exist<Night_Mare>())
                    {
                        CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")<" + AbilityName + ">被触发");
                        GridEventManager Gm = GridEventManager.instance;
                        GridEvent_Apply_Ability Gp = new GridEvent_Apply_Ability();
                        Gp.TheAbility = this;
                        Gp.Parameter_event = e;
                        Gm.EnQueueEvent(Gp);
                    }
                }
            }
        }
        public override void Register()
        {
            GridEvent_Piece_Battle_Action.instance.RegisterBefore(this);
            // Damage is registered in the before-phase, where the BeforeEvent damage branch queues the wake.
            GridEvent_Damage.instance.RegisterBefore(this);
        }
        public override void Disregister()
        {
            GridEvent_Piece_Battle_Action.instance.DisregisterBefore(this);
            GridEvent_Damage.instance.DisregisterBefore(this);
        }
    }
}

/*
 * Moves the owning card from a chosen storage onto a random empty tile at the start or end of the
 * battle phase, optionally only when a grid condition holds. The timing field picks the hooks that
 * Register subscribes to, and it also filters which events AfterEvent and Excute accept.
 * AfterEvent queues an Apply_Ability event, and Excute performs the summon.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core.ShortCut;

namespace Dordaria.Core._Ability
{
    public class Auto_Summon:Ability
    {
        /// <summary>
        /// Only Turn_Start and Turn_End do anything; any other value makes both handlers return at
        /// once.
        /// </summary>
        [SerializeField] Ability.Trigger_Timing timing;
        /// <summary>
        /// When this is false, grid_Judgement is not consulted.
        /// </summary>
        [SerializeField] bool needCondition;
        [SerializeField] Grid.Grid_Judgement grid_Judgement;
        /// <summary>
        /// The storage of Me's side that the card must currently be in, looked up through
        /// Grid.Current[from, side].
        /// </summary>
        [SerializeField] Storage from;
        public override void Excute(_GridEvent.GridEvent e)
        {
            switch (timing)
            {
                case Trigger_Timing.Turn_Start:
                    if (!(e is _GridEvent.GridEvent_Battle_Phase_Start))
                        return;
                    break;
                case Trigger_Timing.Turn_End:
                    if (!(e is _GridEvent.GridEvent_After_Battle_Phase_End))
                        return;
                    break;
                default:
                    return;
            }
            if (!needCondition || grid_Judgement.Match(Me.Side))
            {
                ICard_Storage cs = Grid.Current[from, this.Me.Side];
                // If the card is no longer in that storage, nothing happens.
                if (cs.All_Card.Contains(Me))
                {
                    List<_Tile.Tile> empty_tiles = Grid.Current.Empty_Tile;
                    // With no empty tile, the card stays where it is, because it has not been
                    // removed yet.
                    if (empty_tiles.Count == 0)
                    {
                        return;

                    }
                    // The card leaves its storage now, while the placement happens only when the
                    // queued event runs.
                    cs.Remove(Me);
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Piece_Enter_Grid et = new _GridEvent.GridEvent_Piece_Enter_Grid();
                    et.ThePiece = Me;
                    et.source = this;
                    et.Side = Me.Side;
                    et.BattleCry = 0;
                    // Random empty tile: for example, Next()=9 with 4 empty tiles picks index 1.
                    et.Coordinates = empty_tiles[Rand.Current.Next()%empty_tiles.Count].Coordinate;
                    m.EnQueueEvent(et);
                }
            }

        }
        public override void AfterEvent(_GridEvent.GridEvent e)
        {
            switch (timing)
            {
                case Trigger_Timing.Turn_Start:
                    if (!(e is _GridEvent.GridEvent_Battle_Phase_Start))
                        return;
                    break;
                case Trigger_Timing.Turn_End:
                    if (!(e is _GridEvent.GridEvent_After_Battle_Phase_End))
                        return;
                    break;
                default:
                    return;
            }
            // Queued without conditions; the condition, storage and empty-tile checks are all left
            // to Excute.
            _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
            _GridEvent.GridEvent_Apply_Ability et2 = new _GridEvent.GridEvent_Apply_Ability();
            et2.TheAbility = this;
            et2.Parameter_event = e;
            m.EnQueueEvent(et2);
        }
        public override void Register()
        {
            QuickRegister(timing);
        }

        public override void Disregister()
        {
            QuickDisegister(timing);

        }
    }


}

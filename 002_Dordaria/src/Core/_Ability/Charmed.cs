/*
 * Queues a Change_Side event for its piece both when added and when removed.
 */
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Charmed : Ability
    {
        public override void OnAdd()
        {

            _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
            _GridEvent.GridEvent_Change_Side ee = new _GridEvent.GridEvent_Change_Side();
            ee.ThePiece = Me;
            m.EnQueueEvent(ee);
        }

        /// <summary>
        /// Queues the same event as OnAdd, so that a second side change undoes the first.
        /// </summary>
        public override void OnRemove()
        {
 
            _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
            _GridEvent.GridEvent_Change_Side ee = new _GridEvent.GridEvent_Change_Side();
            ee.ThePiece = Me;
            m.EnQueueEvent(ee);
        }

    }
}

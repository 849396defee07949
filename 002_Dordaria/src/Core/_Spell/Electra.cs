/*
 * Delayed damage spell. Casting builds a damage event for the target and arms a countdown of delay
 * battle-phase starts. When the countdown ends, the event is queued, the state is reset and the
 * listener is removed.
 */
using System;
using UnityEngine;
using CustomPrint;
using Dordaria.Core.ShortCut;
using Dordaria._GridEvent;

namespace Dordaria.Core._Spell
{
    public class Electra : Spell
    {

        [SerializeField]
        [Tooltip("伤害")]
        int damage;
        [SerializeField]
        [Tooltip("延迟")]
        int delay;
        /// <summary>
        /// Held between casting and firing; null when nothing is pending.
        /// </summary>
        [NonSerialized]
        GridEvent ev;
        /// <summary>
        /// -1 marks that no countdown is running.
        /// </summary>
        int cpt = -1;

        public override void Excute(GridEvent_Cast_Spell e)
        {
            ev = new GridEvent_Damage()
            {
                Victim = e.target as Piece,
                source = this,
                Damage = damage,
                Damage_Types = parameterD,
            };
            cpt = delay;
            GridEvent_Battle_Phase_Start.instance.RegisterAfter(this);
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Battle_Phase_Start)
            {
                // Example: delay 2 leaves cpt at 1 after the first battle phase start and at 0
                // after the second, which fires.
                if ((cpt -= 1) == 0 && ev != null)
                {
                    GridEventManager.instance.EnQueueEvent(ev);
                    cpt = -1;
                    ev = null;
                    DisregisterListener();
                }
            }
        }

        
        /// <summary>
        /// Left empty because Excute registers the listener itself at cast time.
        /// </summary>
        public override void RegisterListener()
        {
        }

        public override void DisregisterListener()
        {
            GridEvent_Battle_Phase_Start.instance.DisregisterAfter(this);
        }
    }
}

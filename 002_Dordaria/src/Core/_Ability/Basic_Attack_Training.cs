/*
 * Raises a friendly piece's attack up to parameterX when that piece enters the grid while the
 * owning piece is already there. AfterEvent is subscribed to Piece_Enter_Grid's after-hook and
 * queues an Apply_Ability event carrying the entry event. Excute re-checks and queues adding
 * Buff_AttackUP for the difference. Performe plays a particle effect at a transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    public class Basic_Attack_Training:Ability
    {
        public override void Excute(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = e as _GridEvent.GridEvent_Piece_Enter_Grid;
                // The conditions are: another piece, Me on the grid, the same side, and attack
                // strictly below parameterX. A piece already at or above the threshold gets
                // nothing.
                if (et.ThePiece != Me && Me.Current_Postion == CardState.Grid && et.ThePiece.Side == Me.Side && et.ThePiece.Current_Attack < parameterX) {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "结算<" + AbilityName + ">");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Add_Ability<Buff_AttackUP> ee = new _GridEvent.GridEvent_Add_Ability<Buff_AttackUP>();
                    ee.ThePiece = et.ThePiece;
                    // The buff fills the gap exactly: with parameterX 3 and attack 1 the buff is
                    // +2, which brings attack to 3.
                    ee.parameterX = this.parameterX-et.ThePiece.Current_Attack;
                    ee.source = this;
                    m.EnQueueEvent(ee);
                }
            }
        }
        public override void AfterEvent(_GridEvent.GridEvent e)
        {
            if (e is _GridEvent.GridEvent_Piece_Enter_Grid)
            {
                _GridEvent.GridEvent_Piece_Enter_Grid et = e as _GridEvent.GridEvent_Piece_Enter_Grid;
                // Same test as in Excute. It is checked at both stages because the effect runs
                // later from the queue, when the stats may differ.
                if (et.ThePiece != Me && Me.Current_Postion == CardState.Grid && et.ThePiece.Side == Me.Side && et.ThePiece.Current_Attack < parameterX)
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ")" + "<" + AbilityName + ">" + "被触发");
                    _GridEvent.GridEventManager m = _GridEvent.GridEventManager.instance;
                    _GridEvent.GridEvent_Apply_Ability et2 = new _GridEvent.GridEvent_Apply_Ability();
                    et2.TheAbility = this;
                    et2.Parameter_event = et;
                    m.EnQueueEvent(et2);
                }
            }
        }
        public override void Register()
        {
            // Registers on the after-hook; Disregister must remove the same hook.
            _GridEvent.GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
        }

        public override void Disregister()
        {
            _GridEvent.GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
        }

        /// <summary>
        /// Spawns the particle 0.9 units above trs, waits one second, and then clears
        /// perfo.performing. After that it schedules the particle object for destruction through
        /// GlobalConstants.DelayDestroy with 30.
        /// </summary>
        private IEnumerator Performe(Dordaria.Animation.UIAnimation.Performance perfo, Transform trs, Dordaria.Animation.UIAnimation.Darkenscreen darken)
        {
            GameObject go = GameObject.Instantiate(particle.gameObject) as GameObject;
            go.transform.position = trs.position + new Vector3(0, 0.9f, 0);
            go.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(1);
            perfo.performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(go, 30));
            yield return null;
        }
    }
}

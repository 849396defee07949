/*
 * Spell that strengthens a grid piece by the number of allies around it: it counts what
 * SelectAllys returns for the square pattern and queues Buff_AttackUP and then Buff_HPUP, each
 * with that count as parameterX.
 */
using CustomPrint;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core._Ability;
using Dordaria._GridEvent;
using System.Collections;
using UnityEngine;

namespace  Dordaria.Core._Spell
{
    public class Gather_Force : Spell
    {
        public Gather_Force():base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;

            // With 0 allies both buffs are still queued with parameterX 0; with 3 allies each gets
            // parameterX 3.
            int allys = p.SelectAllys(Attacktypes.square, false).Count;

            Q.print("玩家" + e.Side + " 对 " + p.Piecename + "(" + p.X + "," + p.Y + ")施放<" + Name_Depend_On_Language + ">");

            Performance.Adds(Performe(p.transform));

            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Add_Ability<Buff_AttackUP>() { ThePiece = p, parameterX = allys, source = this });


            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Add_Ability<Buff_HPUP>() { ThePiece = p, parameterX = allys, source = this });
        }


        IEnumerator Performe(Transform trs)
        {
            // The prefab is instantiated as a GameObject, so the ParticleSystem is fetched with
            // GetComponent to play it.
            GameObject particleObject = GameObject.Instantiate((particle.gameObject)) as GameObject;	//生成预设体 

            particleObject.transform.position = trs.position + new Vector3(0, 0.9f, 0);
            particleObject.GetComponent<ParticleSystem>().Play();

            // Performing is cleared after 0.5 s; the effect, placed 0.9 units above the piece, is
            // destroyed 30 s later.
            yield return new WaitForSeconds(0.5f);
            Performance.Performing = false;
            StartCoroutine(GlobalConstants.DelayDestroy(particleObject, 30f));//延迟释放
            yield return null;
        }
    }
}

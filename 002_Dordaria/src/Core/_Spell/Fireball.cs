/*
 * Single-target spell that queues 5 damage to a piece on the grid and passes a projectile
 * animation to Performance.Adds. Performe flies one particle from a fixed point near the grid to
 * the target, then plays a second one, the spark, where it lands.
 */
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using System.Collections;
using UnityEngine;
using Dordaria._GridEvent;
using DG.Tweening; 
namespace  Dordaria.Core._Spell
{
    public class Fireball : Spell
    {
        /// <summary>
        /// Impact particle prefab; Performe places its instance at the target position before the
        /// projectile arrives.
        /// </summary>
        public ParticleSystem spark;
        public Fireball():base()
        {
        }

        public override void Excute(GridEvent_Cast_Spell e)
        {
            var p = e.target as Piece;

            if (p == null || p.Current_Postion != CardState.Grid)
                return;

            Q.print("玩家" + e.Side + " 对 " + p.Name_Depend_On_Language + "(" + p.X + "," + p.Y + ")施放<"+Name_Depend_On_Language+">");
            // The start point is the grid's position shifted by (3.5, -2, 0), so it does not
            // depend on which side casts.
            Performance.Adds(Performe(Grid.Current.transform.position + new Vector3(3.5f, -2.0f, 0f),
                p.transform.position));
            GridEventManager.instance.EnQueueEvent(
                new GridEvent_Damage() { Victim = p, source = this, Damage = 5 ,Damage_Types = parameterD});
        }

        IEnumerator Performe(Vector3 vs, Vector3 ve)
        {
            ParticleSystem particleObject = GameObject.Instantiate(particle) as ParticleSystem;	//生成预设体 
            ParticleSystem particleobject2 = GameObject.Instantiate(spark) as ParticleSystem;	//生成预设体 

            Vector3 ts = vs;
            particleObject.transform.position = ts;
            particleObject.Play();
            particleobject2.transform.position = ve;
            // The tween moves the projectile for 1 second with an InQuint ease, plays the spark,
            // waits 0.1 s, then clears Performing, so the performance ends about 1.1 s in, before
            // the 2-second wait below.
            DOTween.Sequence()
                .Append(particleObject.transform.DOMove(ve, 1f)
                    .SetEase(Ease.InQuint))
                .AppendCallback(() => { particleobject2.Play(); })
                .AppendInterval(.1f)
                .OnComplete(() => {
                    Performance.Performing = false; }).Play();
            yield return new WaitForSeconds(2f);

            // The projectile is stopped after 2 seconds; both objects are then destroyed 10
            // seconds later.
            particleObject.Stop();
            yield return null;

            StartCoroutine(GlobalConstants.DelayDestroy(particleObject.gameObject, 10f));//延迟释放
            StartCoroutine(GlobalConstants.DelayDestroy(particleobject2.gameObject, 10f));//延迟释放
            yield return null;
        }
    }
}

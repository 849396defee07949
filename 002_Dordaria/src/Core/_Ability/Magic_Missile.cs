/*
 * Fires up to ParameterX missiles from this piece when a piece-entering-grid event reaches it.
 * Each missile goes to a randomly chosen enemy in square range and queues one GridEvent_Damage of
 * parameterY with damage type parameterD. The visuals run as coroutines queued on Performance.
 * GenerateParticle spawns the missiles into the shared parts list, each ShotOneParticle flies the
 * front missile to its target, and CancleAll stops whatever was not fired. The queue order
 * matters, because the shot coroutines read the parts list that GenerateParticle fills.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Dordaria.Core._Ability
{
    public class Magic_Missile : Ability
    {

        /// <summary>
        /// Missiles spawned by GenerateParticle that have not been fired yet; ShotOneParticle takes
        /// them from the front and CancleAll handles the rest.
        /// </summary>
        private System.Collections.Generic.List<ParticleSystem> parts;

        public Magic_Missile()
        {
        }

        public override void Excute(Dordaria._GridEvent.GridEvent e)
        {
            if (e is Dordaria._GridEvent.GridEvent_Piece_Enter_Grid)
            {
                print(Me.Piecename+"(" + Me.X + "," + Me.Y + ")结算<"+AbilityName + ">");
                Dordaria.Animation.UIAnimation.Performance.Adds(GenerateParticle(parameterX));
                // Enemies are selected again for every shot; when none are left the loop stops
                // early, and the unfired missiles are left for CancleAll.
                for (int i = 0; i < ParameterX; i++)
                {
                    var list = (System.Collections.Generic.List<Dordaria.Core.Piece>)Me.SelectEnemys(
                        Attacktypes.square,
                        true, true);
                    if (list.Count == 0) break;
                    // Picks a random index into the target list, e.g. Next() = 17 with 3 targets
                    // gives list[2].
                    int pos = Rand.Current.Next();
                    var v = list[pos % list.Count];

                    Dordaria.Animation.UIAnimation.Performance.Adds(ShotOneParticle(v.transform.position));
                    Dordaria._GridEvent.GridEventManager.instance.EnQueueEvent(new Dordaria._GridEvent.GridEvent_Damage()
                    {
                        source = this,
                        Victim = v,
                        Damage = parameterY,
                        Damage_Types = parameterD,
                    });

                }

                Dordaria.Animation.UIAnimation.Performance.Adds(CancleAll());
            }
        }
        IEnumerator GenerateParticle(int nb)
        {
            // Darkens the screen to 0.3 and spins the piece a full turn in 0.4 s while the
            // missiles fan out.
            Dordaria.Animation.UIAnimation.Darkenscreen.Instance.Darken(0.3f);
            parts = new System.Collections.Generic.List<ParticleSystem>();
            Sequence seq = DOTween.Sequence();
            seq.Join(Me.transform.DORotate(new Vector3(0, 360), 0.4f, RotateMode.Fast).SetRelative(true));
            Vector3 rootvector;
            // With one or two missiles the fan's starting direction is rotated randomly about the
            // z axis; from three missiles up it starts straight up.
            if (nb <= 2) rootvector =
                    Quaternion.AngleAxis(Random.Range(0, 360), new Vector3(0.0f, 0, 1.0f))
                    * new Vector3(0, 1);
            else rootvector = new Vector3(0, 1);
            for (int i = 0; i < nb; i++)
            {

                parts.Add(Instantiate(particle));
                parts[i].transform.position = Me.transform.position;
                parts[i].Play();
                Sequence seqPart = DOTween.Sequence();
                // Missile i is sent to angle i * 360 / nb around the piece at unit distance, e.g.
                // nb = 4 gives up, left, down, right starting from (0,1); each later missile takes
                // 0.1 s longer to arrive.
                Quaternion quaternion =
                    Quaternion.AngleAxis(i * (360f / nb),
                    new Vector3(0.0f, 0, 1.0f));
                var destiny = quaternion * (rootvector);
                seqPart.Append(parts[i].transform.DOMove(Me.transform.position + destiny, 0.4f + i * 0.1f));
                seq.Join(seqPart);
            }

            // Performing is cleared only once the spin and every fan-out tween have finished.
            seq.OnComplete(() =>
            {
                Dordaria.Animation.UIAnimation.Performance.Performing = false;
            });
            yield return null;
        }
        IEnumerator ShotOneParticle(Vector3 Endpos)
        {

            // Consumes the oldest remaining missile, so the shots use the missiles in spawn order.
            var part = parts[0];
            parts.RemoveAt(0);
            Sequence seq = DOTween.Sequence();
            seq.Append(part.transform.DOMove(Endpos, 0.25f).SetEase(Ease.InCubic))
                .OnComplete(() =>
                {
                    part.Stop();
                    Dordaria.Animation.UIAnimation.Darkenscreen.Instance.Lighted();
                    Dordaria.Animation.UIAnimation.Performance.Performing = false;
                    // The particle object is destroyed 10 s after it stops, so its trail can fade
                    // out.
                    Destroy(part.gameObject, 10);
                });
            yield return null;
        }

        IEnumerator CancleAll()
        {
            // Stops and schedules destruction of the missiles left when there were fewer targets
            // than missiles.
            foreach (var part in parts)
            {
                part.Stop();
                Dordaria.Animation.UIAnimation.Darkenscreen.Instance.Lighted();
                Destroy(part.gameObject, 10);
            }
            Dordaria.Animation.UIAnimation.Performance.Performing = false;
            yield return null;
        }
    }
}

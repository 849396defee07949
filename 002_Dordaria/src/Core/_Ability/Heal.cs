/*
 * Heal works during the recover phase, and only while its piece is on the grid. It picks one
 * wounded ally group in square range at random and queues a GridEvent_Heal of parameterX on that
 * group's first cell. Performe is a presentation coroutine added to Grid.Current.Perfo. It darkens
 * the screen, pulses the healer's scale, plays particle and sound at the target, and clears
 * Performance.Performing when the tween ends.
 */
using UnityEngine;
using System.Collections;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using DG.Tweening;

//治愈术：此格回复阶段，随机回复一个受伤的友方眷属生命值X点

namespace Dordaria.Core._Ability
{
    public class Heal :Ability
    {
        public Heal() { }
        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover && Me.Current_Postion == CardState.Grid)
            {
                var Value = Me.SelectAllys(Attacktypes.square, false);
                (Value as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>).RemoveAll(x => Grid.Current[x[0]].Current_HP >= Grid.Current[x[0]].Current_Max_Hp);
                // Groups whose first cell is already at or above max HP were removed. If none
                // remain, nothing is healed and no performance is added.
                if ((Value as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>).Count == 0) { return; }
                int ran = Rand.Current.Next();
                // Example: ran 17 with 3 wounded groups picks index 17 % 3 = 2.
                System.Collections.Generic.List<IntPair> ran_target = (Value as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>)[ran % ((Value as System.Collections.Generic.List<System.Collections.Generic.List<IntPair>>).Count)];

                CustomPrint.Q.print(Me.Piecename + "("+Me.X+","+Me.Y+ ")结算<" + AbilityName + ">");

                // Only the first cell of the chosen group is healed.
                Piece target = Grid.Current[ran_target[0]];
                Grid.Current.Perfo.Add(Performe(Grid.Current[ran_target[0]]));
                GridEventManager manager = GridEventManager.instance;
                GridEvent_Heal event_ = new GridEvent_Heal();
                event_.source = this;
                event_.Target = target;
                event_.Value =parameterX;
                manager.EnQueueEvent(event_);
            }
        }
        IEnumerator Performe(Piece p)
        {
            ParticleSystem part=GameObject.Instantiate(particle);
            AudioSource au = GameObject.Instantiate(sound);
            part.transform.position = p.transform.position;
            DG.Tweening.Sequence seq=DG.Tweening.DOTween.Sequence();
            // Order: darken, scale the healer to 1.2 over 0.3s, raise its tile to last sibling and
            // play the effects, wait 0.8s, relight, then scale back over 0.3s.
            seq.AppendCallback(()=>Darkenscreen.Instance.Darken(0.1f)).Append(Me.transform.DOScale(new Vector3(1.2f,1.2f),0.3f).SetEase(DG.Tweening.Ease.InQuad)).AppendCallback(()=> {
                Me.Tile.transform.SetAsLastSibling();
                part.Play(); au.Play();
            }).AppendInterval(0.8f) .AppendCallback(()=>Darkenscreen.Instance.Lighted())
                 .Append(Me.transform.DOScale(Vector3.one,0.3f).SetEase(DG.Tweening.Ease.InCirc))
                   .OnComplete(()=>Performance.Performing = false);
            // The particle and sound objects are destroyed after 10 seconds, whatever state the
            // tween is in.
            StartCoroutine(GlobalConstants.DelayDestroy(part.gameObject,10f));
            StartCoroutine(GlobalConstants.DelayDestroy(au.gameObject, 10f));
            yield return null;
        }
    }
}

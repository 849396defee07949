/*
 * Runs the two halves of placing a piece. Enter hides the piece and moves it under its new parent.
 * A particle then travels to the piece's spot, after which the piece appears, lifts 0.2 and grows
 * to 1.8, and Performance.Performing clears at 1.4 s. Land brings the piece back to scale 1 and
 * local height 0, plays a landing effect at the parent and clears the flag at 0.65 s. Land expects
 * the raised, enlarged state that Enter leaves behind.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class General_Put_Animation : Card_Animation
    {
        [SerializeField]
        ParticleSystem Piece_Enter;
        [SerializeField]
        ParticleSystem Piece_Land;

        public IEnumerator Enter(Piece thePiece,Transform parent)
        {
            thePiece.Visible = false;

            thePiece.transform.SetParent(parent);
            // Raises the new parent to the end of its siblings so the entering piece draws on top.
            parent.SetAsLastSibling();

            Vector3 enterPoint;
            // Pieces on the current grid's side start the effect at their own position; others
            // start it from (0,9,0).
            if (thePiece.Side == Core.Grid.Current.Side)
            {
                enterPoint = thePiece.transform.position;
            }
            else
            {
                enterPoint = new Vector3(0, 9, 0);
            }
            var part = Instantiate<ParticleSystem>(Piece_Enter);
            part.transform.position = enterPoint;

            // Computed before the snap below, so it averages enterPoint with the piece's pre-snap
            // position. For own-side pieces that is simply enterPoint.
            Vector3 mid = (thePiece.transform.position + enterPoint) / 2;

            // SetParent kept the world position, so this snaps the piece to the parent's origin,
            // and the path then ends there.
            thePiece.transform.localPosition = Vector3.zero;
            Vector3[] path = {  mid,
                                thePiece.transform.position};

            StartCoroutine(GlobalConstants.DelayDestroy(part.gameObject, 10));

            var seq = DOTween.Sequence();
            part.Play();
            // The effect travels 0.8 s, then the piece appears and the effect stops emitting. The
            // piece reaches 1.7 and lifts 0.2 in 0.2 s, then eases to 1.8 over 0.4 s.
            seq.Append(part.transform.DOPath(path, 0.8f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.OutQuad))
                .Append(DOTween.Sequence()
                        .AppendCallback(() =>
                        {
                            thePiece.Visible = true;
                            part.Stop();
                        }).Append(thePiece.transform.DOScale(1.7f, 0.2f)).Join(thePiece.transform.DOLocalMoveY(0.2f, 0.2f))

                        .Append(thePiece.transform.DOScale(1.8f, 0.4f).SetEase(Ease.OutCirc))
                        .AppendCallback(delegate
                        {
                            Performance.Performing = false;
                        }));
            yield return null;
        }

        public IEnumerator Land(Piece thePiece, Transform parent) {
            var part2 = Instantiate<ParticleSystem>(Piece_Land);
            part2.transform.position = parent.position;

            StartCoroutine(GlobalConstants.DelayDestroy(part2.gameObject, 10));
            var seq = DOTween.Sequence();
            // First grows to 1.7 over 0.4 s, then drops to scale 1 and local Y 0 together in 0.25
            // s. The landing effect plays on touchdown at 0.65 s.
            seq.Append(thePiece.transform.DOScale(1.7f, 0.4f).SetEase(Ease.InCirc))
                    .Append(thePiece.transform.DOScale(1, 0.25f).SetEase(Ease.InQuad))
                    .Join(thePiece.transform.DOLocalMoveY(0, 0.25f).SetEase(Ease.InQuad))
                    .AppendCallback(() =>
                    {
                        part2.Play();
                    })
                    .AppendCallback(delegate
                    {
                        Performance.Performing = false;
                    });
            yield return null;
        } 
    }
}

/*
 * Makes a drawn card visible and starts it at double size. It then shrinks the card to normal size
 * over 0.8 s with an overshooting ease, and clears Performance.Performing when done.
 */
using System.Collections;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class General_Draw_Animation : Card_Animation
    {

        public IEnumerator Play(Card target)
        {
            target.GetComponent<Card>().Visible = true;
            // Z stays at 1 so only the on-screen size doubles.
            target.transform.localScale = new Vector3(2, 2, 1);

            DOTween.Sequence()
                .Append(target.transform.DOScale(1, 0.8f).SetEase(Ease.OutBack))
                .AppendCallback(delegate
           {
               Performance.Performing = false;
           })
                .Play();

            yield return null;
        }
    }
}

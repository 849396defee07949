/*
 * Shakes a card for 0.4 s with 20 vibrations and zero randomness to signal an invalid action. When
 * a callback is given, it runs once the shake completes.
 */
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using System;

namespace Dordaria.Animation.DeckCreatorAnimation
{
    public class General_Error_Animation : MonoBehaviour
    {
        public virtual void Play(Card target,Action callback = null)
        {
            Sequence s = DOTween.Sequence()
                            .Append(target.transform.DOShakePosition(0.4f, new Vector3(0.15f, 0.15f, 0f), 20, 0f));
            if (callback != null) {
                s.OnComplete(delegate { callback(); });
            }
        }
    }
}

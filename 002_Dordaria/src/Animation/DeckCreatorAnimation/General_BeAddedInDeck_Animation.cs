/*
 * Pulses a card's scale to 1.5 and back to 1 over 0.6 seconds, then runs the optional callback
 * when the sequence completes.
 */
using Dordaria.Core;
using DG.Tweening;
using UnityEngine;

namespace Dordaria.Animation.DeckCreatorAnimation {
    public class General_BeAddedInDeck_Animation : MonoBehaviour {
        public virtual void Play (Card target, System.Action callback = null) {
            var anim = DOTween.Sequence();
            anim.Append(target.transform.DOScale(1.5f, 0.3f)).Append(target.transform.DOScale(1f, 0.3f));
            if (callback != null) anim.OnComplete(() => callback());
        }
    }
}

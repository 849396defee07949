/*
 * Pops a window up and away in two steps. It activates the window, fades its Graphics in while
 * rising to half of Ymove over 0.4 seconds, and holds. Then it fades them out while rising the
 * rest of the way, and deactivates the window when that move ends.
 */
using Dordaria.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Fungus {
    public class FungusSpawnWindows : MonoBehaviour {
        public void Go (float Ymove) {
            DOTween.Sequence().AppendCallback(() => {
                gameObject.SetActive(true);
                Graphic[] bs = GetComponentsInChildren<Graphic>();
                foreach (var b in bs) {
                    b.CrossFadeAlpha(0, 0, false);
                    b.CrossFadeAlpha(1, 0.4f, false);
                }
                // Resetting to the origin makes repeated calls start from the same place.
                transform.localPosition = new Vector3();
                transform.DOLocalMoveY(Ymove / 2, 0.4f);
            }).AppendInterval(1.4f).AppendCallback(() => {
                Graphic[] bs = GetComponentsInChildren<Graphic>();
                foreach (var b in bs) {
                    b.CrossFadeAlpha(1, 0, false);
                    b.CrossFadeAlpha(0, 0.4f, false);
                }
                transform.localPosition = new Vector3(0, Ymove / 2);
                transform.DOLocalMoveY(Ymove, 0.4f).OnComplete(() => {
                    gameObject.SetActive(false);
                });
            }).Play();
        }

        public void Go () {
            // Uses a default rise of 400 local units.
            Go(400);
        }
    }

}

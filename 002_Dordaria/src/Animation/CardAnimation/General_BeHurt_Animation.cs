/*
 * Shows a hit reaction on a piece. A shake sequence, or an equal-length pause, ends by clearing
 * Performance.Performing after 0.3 s. A second sequence shows a floating number for the damage, or
 * "Miss", and an optional second number for the value in add. Both numbers rise and are destroyed
 * when their motion ends. The coroutine yields once and does not wait for either sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using UnityEngine;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using UnityEngine.UI;
using TMPro;


namespace Dordaria.Animation.CardAnimation
{
    public class General_BeHurt_Animation : Card_Animation
    {

        public virtual IEnumerator Play(Piece target, int n,int add, bool miss, bool shake)
        {
            var seq2 = DOTween.Sequence();
            // Shakes only when shake is true, n or add is positive and the hit is not a miss. For
            // example, n 0, add 3 and miss false still shakes. Every other case waits the same 0.3
            // s, so the flag clears at the same time.
            if (shake)
            {
                if (n > 0 || add > 0)
                {
                    if (!miss)
                    {
                        seq2.Append(target.transform.DOShakePosition(0.3f, new Vector3(0.15f, 0.15f, 0f), 30, 90f, fadeOut: true));
                    }
                    else
                    {
                        seq2.AppendInterval(0.3f);
                    }
                }
                else
                {
                    seq2.AppendInterval(0.3f);
                }
            }
            else
            {
                seq2.AppendInterval(0.3f);
            }
            seq2.AppendCallback(delegate
                 {
                     Performance.Performing = false;
                 });
            Sequence seq = DOTween.Sequence();
            TextMeshProUGUI damageNumber = UnityEngine.Object.Instantiate<TextMeshProUGUI>(AssetBundleLoader.Current.LoadAsset<TextMeshProUGUI>("standard", "Number"));
            // The number is parented to the piece only to place it 0.3 above the piece's centre.
            // Reparenting to the grid UI keeps that world position, but the number no longer
            // follows the piece.
            damageNumber.transform.SetParent(target.transform);
            damageNumber.transform.localPosition = new Vector3(0, 0.3f, 0);
            damageNumber.text = miss ? "Miss" : n.ToString();
            damageNumber.transform.SetParent(Grid.Current.Ui.transform);
            // Rises one unit in world Y over 1 s.
            seq.Append(damageNumber.transform.DOMoveY(1, 1, false).SetRelative().SetEase(Ease.Linear));

            if (add > 0)
            {
                TextMeshProUGUI damageNumber_2 = UnityEngine.Object.Instantiate<TextMeshProUGUI>(AssetBundleLoader.Current.LoadAsset<TextMeshProUGUI>("standard", "Number"));
                // Unlike the first number, this one stays parented to the piece and rises in local
                // space, starting 0.2 s later.
                damageNumber_2.transform.SetParent(target.transform);
                damageNumber_2.transform.localPosition = new Vector3(0, 0.3f, 0);
                damageNumber_2.text = add.ToString();

                // With the delay, the joined tween ends at 1.2 s. The callback then removes this
                // number, and the first number is removed right after.
                seq.Join(damageNumber_2.transform.DOLocalMoveY(1, 1, false).SetRelative().SetEase(Ease.Linear).SetDelay(0.2f)).AppendCallback(delegate
                {
                    UnityEngine.Object.Destroy(damageNumber_2.gameObject);
                });
            }
            seq.AppendCallback(delegate
            {
                UnityEngine.Object.Destroy(damageNumber.gameObject);
            });
            seq.Play();
            yield return null;
        }
    }
}

/*
 * Plays a claw-strike attack: the attacker grows, lunges one world unit toward the last defender,
 * spawns a scratch effect there, then moves back and shrinks. The outer DOTween sequence drives
 * the attacker, and a callback inside it starts a second, independent sequence for the effect. The
 * effect's wipe and fade therefore run on their own timings (time2 to time4) while the attacker
 * returns. Performance.PerformanceEnd(time1) is called at the moment the effect spawns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Animation.CardAnimation
{
    public class Attack_Scratch : General_Attack_Animation
    {
        public Canvas effect;

        [SerializeField]
        [Tooltip("允许下一个动画开始播放的延迟")]
        private float time1;
        [SerializeField]
        [Tooltip("爪击动画的时长")]
        private float time2;
        [SerializeField]
        [Tooltip("爪击完成后到开始渐隐之间的间隔")]
        private float time3;
        [SerializeField]
        [Tooltip("渐隐时长")]
        private float time4;

        [SerializeField]
        [Tooltip("是否根据随从位置进行左右反转")]
        private bool reverse = false;
        [SerializeField]
        [Tooltip("是否随机旋转，左右反转会失效")]
        private bool random = false;

        public override IEnumerator Play(Core.Piece attacker, List<Core.Piece> defender)
        {
            Vector2 vs = attacker.transform.position;
            // Only the last entry of defender is used as the strike point, and an empty list
            // throws here.
            Vector2 ve = defender[defender.Count - 1].transform.position;
            Transform target = attacker.transform;

            // The lunge goes to vs plus the unit direction toward ve, so the attacker always moves
            // exactly one world unit whatever the distance: vs (0,0) and ve (3,4) give (0.6,0.8).
            DOTween.Sequence()
                .AppendCallback(() =>
                {
                    // Moving the attacker's tile to the last sibling draws it above the other
                    // siblings while it is scaled up and lunging.
                    target.GetComponent<Core.Piece>().Tile.transform.SetAsLastSibling();
                })
                .Append(target.DOScale(1.2f, 0.4f).SetEase(Ease.OutQuad))
                .AppendInterval(0.1f)
                .Append(target.DOMove(((ve - vs).normalized + vs), 0.15f).SetEase(Ease.InQuint))
                .AppendCallback(() =>
                {
                    Canvas effect_c = GameObject.Instantiate(effect);
                    Mask effect_mask = effect_c.transform.Find("抓痕mask").GetComponent<Mask>();
                    Image effect_image = effect_mask.transform.Find("抓痕").GetComponent<Image>();

                    effect_c.transform.position = ve;
                    // The mask starts offset at local (-2,2) and slides to its origin over time2,
                    // which wipes the scratch image into view.
                    effect_mask.transform.localPosition = new Vector3(-2, 2, 0);
                    effect_image.transform.position = ve;

                    // Turns the effect so its x-axis points along the attack direction.
                    effect_c.transform.right = ve - vs;

                    Performance.PerformanceEnd(time1);

                    DOTween.Sequence()
                        .Append(effect_mask.transform.DOLocalMove(new Vector3(0, 0, 0), time2).SetEase(Ease.Linear).OnUpdate(() =>
                        {
                            // Re-pins the image to ve on every update, because its parent mask is
                            // moving; without this the image would slide along with the mask
                            // instead of being revealed.
                            effect_image.transform.position = ve;
                        }))
                        .AppendInterval(time3)
                        .Append(effect_image.DOFade(0, time4));
                })
                .Append(target.DOMove(vs, 0.2f).SetEase(Ease.OutCubic))
                .Append(target.DOScale(1f, 0.4f).SetEase(Ease.OutQuad))
                .AppendCallback(() =>
                {
                    // Snaps the attacker back to local zero once the return tween ends.
                    target.localPosition = Vector3.zero;
                })
                .Play();

            // The outer sequence totals 1.25 s (0.4+0.1+0.15+0.2+0.4), so this 0.9 s wait ends
            // while the attacker is still returning or shrinking.
            yield return new WaitForSeconds(0.9f);
        }
    }
}

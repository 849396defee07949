/*
 * Makes a piece clone itself once onto a random free square next to it when a recover event
 * reaches the ability. Excute picks a tile and creates a same-side copy whose Split is disarmed
 * through canAction. It queues the copy's entry with SplitAnimation as its enter animation, then
 * queues removal of this Split from the original, so each original splits only once.
 * SplitAnimation plays a push-apart tween between the parent and the new tile.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using DG.Tweening;

using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;

namespace Dordaria.Core._Ability
{
    /*
     * 繁殖
     */
    public class Split : Ability
    {
        /// <summary>
        /// False makes the next recover event only re-arm the flag instead of splitting. Clones
        /// start with it false, so a clone waits one recover before it can split.
        /// </summary>
        public bool canAction = true;

        public Split()
        {
            
        }

        public override void Excute(GridEvent e)
        {
            if (e is GridEvent_Recover)
            {
                //重置
                if (!canAction)
                {
                    canAction = true;
                    return;
                }
                else
                {
                    CustomPrint.Q.print(Me.Piecename + "(" + Me.X + "," + Me.Y + ") 结算<随从>[" + Me.Piecename + "]", CustomPrint.Q.PrintType.BL);

                    //可用空地
                    var selects = (List<List<IntPair>>)Me.SelectTiles(Attacktypes.square,false);
                    //dice
                    int dice = Rand.Current.Next();
                    // With no free tile nothing is queued and the ability stays for a later
                    // recover. Otherwise, with 5 candidate lists and dice 12, index 12 % 5 = 2 is
                    // chosen and the first coordinate of that list is used.
                    if (selects.Count != 0)
                    {
                        IntPair place = selects[dice % selects.Count][0];

                        //召唤一个克隆
                        Piece newPiece = Piece.Create_Piece(Me, Me.Side);

                        //防止克隆继续繁殖
                        foreach (var ab in newPiece.Abilitylist.Ab)
                        {
                            // Every Split on the copy is disarmed, not only the first one found.
                            if (ab is Split)
                            {
                                (ab as Split).canAction = false;
                            }
                        }

                        //动画
                        //生成
                         GridEventManager.instance.EnQueueEvent(
                             new GridEvent_Piece_Enter_Grid()
                             {
                                 ThePiece = newPiece,
                                 Side = Me.Side,
                                 Coordinates = place,
                                 source = this,
                                 Override_Enter_Animation = (_ThePiece, _parent) =>
                                 {
                                     // SplitAnimation is handed to Performance here, and the land
                                     // override below does nothing.
                                     Performance.Adds(SplitAnimation(_ThePiece, _parent));
                                 },
                                 Override_Land_Animation = (_ThePiece, _parent) =>
                                 {

                                 }

                             }
                             );
                        //扣除繁殖能力
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Remove_Ability()
                        {
                            ThePiece = Me ,TheAbility = this
                        });
                    }
                }
            }
        }
        //动画坐标
        private IEnumerator SplitAnimation(Piece ThePiece, Transform parent)
        {
            Vector3 mid = ((parent.transform.position - Me.transform.position) / 2) + Me.transform.position;
            ThePiece.Visible = true;
            ThePiece.transform.position = Me.transform.position; //出生点
            ThePiece.transform.SetParent(parent);
            parent.SetAsLastSibling();
            // The copy starts on the parent's spot. With a parent-to-tile distance of 4, the three
            // 0.3 s steps move the parent to +1, -1 and back to 0 along the direction, while the
            // copy goes to +3, then +5, and ends on the tile at +4.
            Vector3 start = Me.transform.position;
            Vector3 itv = (parent.position - start);
            Vector3 direct = itv.normalized;
            float distance = (parent.position - start).magnitude;
            Sequence seq = DOTween.Sequence();
            // Performance.Performing is cleared by OnComplete, so it is only reset after all three
            // steps, about 0.9 s.
            seq
                //母体
                .Append(Me.transform.DOMove(start + (direct * (distance / 4)), 0.3f).SetEase(Ease.InOutBack))
                //新世代
                .Join(ThePiece.transform.DOMove(parent.position - (direct * (distance / 4)), 0.3f).SetEase(Ease.InOutBack))
                .Append(Me.transform.DOMove(start - (direct * (distance / 4)), 0.3f).SetEase(Ease.InCirc))
                .Join(ThePiece.transform.DOMove(parent.position + (direct * (distance / 4)), 0.3f).SetEase(Ease.InCirc))
                .Append(Me.transform.DOMove(start, 0.3f).SetEase(Ease.InCirc))
                .Join(ThePiece.transform.DOMove(parent.position, 0.3f).SetEase(Ease.InCirc))
                .OnComplete(() => { Performance.Performing = false; });
            // The coroutine itself ends after one frame; the tween keeps running on its own.
            yield return null;
        }
    }
}

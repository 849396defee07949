/*
 * Turn-time input for the local player. Dragging a hand piece onto an offered tile places it; if
 * the piece's battle cry has targets, a battle-cry phase begins where Update draws an arrow and
 * the next Piece or Tile click picks the target. Spells and skills are dragged with an arrow onto
 * a target after a mana check. Clicks toggle range or mini-info displays, and a held press opens
 * the Infoboard after 100 frames. Init, called around most actions and on right click, resets the
 * shared selection state.
 */
using DG.Tweening;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using Dordaria.Core._Skill;
using Dordaria.Core._Spell;
using Dordaria.Core._Tile;
using Dordaria.Other;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static Dordaria.Core.GlobalConstants;

namespace Dordaria._Selector
{
    public class Selectorver1 : Selector
    {
        /// <summary>
        /// The piece being dragged or waiting for its battle-cry target; Init tweens it back to its
        /// hand slot unless p was cleared first.
        /// </summary>
        Piece p;
        Piece img;
        Tile t;
        Hero h;
        Skill s;
        Spell sp;
        /// <summary>
        /// Targets computed at the start of a drag; a drop counts only on one of these.
        /// </summary>
        List<ISelectableGridObject> newavailabletarget;
        [SerializeField]
        MiniCardInfo miniInfo;
        /// <summary>
        /// The last hovered target, so range and aiming previews are redrawn only when the hover
        /// changes; Init does not clear it.
        /// </summary>
        ISelectableGridObject pointingTarget;
        Piece SelectedPiece;
        Tile SelectedTile;
        Spell SelectedSpell;
        Skill SelectedSkill;
        bool draging;
        bool battle_crying;
        /// <summary>
        /// The tile a battle-cry piece was dropped on, used when its target is clicked.
        /// </summary>
        Tile putted_tile;
        /// <summary>
        /// Click state for a selected piece: 1 after showing its range, 2 after showing mini info,
        /// and 0 after Init hides a selected piece. Its parity picks the next display.
        /// </summary>
        int showingminiinfo;
        bool showingskill;
        void Start()
        {
            // The arrow is loaded from Resources and parented under this object.
            arrow = Instantiate<Arrow>(Resources.Load<Arrow>("arrow/prefab/arrow"));
            arrow.transform.SetParent(transform);
        }
        /// <summary>
        /// True blocks drags when actions are disallowed, a battle cry is pending, the Infoboard is
        /// open, it is not this side's turn, a tutorial or Fungus sequence is running, or a reply
        /// is awaited. The click handlers do not check it.
        /// </summary>
        public override bool Ignore { get => !Performance.AllowPlayerAction||battle_crying||Infoboard.showing|| grid.Current_acting_side != grid.Side || grid.Tutotialing||grid.Fungusing|| waitingforcallback; }
        #region *init
        /// <summary>
        /// Hides every display the selection may have opened and returns p to its slot. The
        /// Selected fields keep their values, which the click handlers compare against.
        /// </summary>
        public override void Init()
        {
            battle_crying = false;
            putted_tile = null;
            if (SelectedPiece != null)
            {
                SelectedPiece.HideAttackRange();
                miniInfo.Hide(SelectedPiece);
                showingminiinfo = 0;
            }
            if (SelectedTile != null)
            {
                miniInfo.Hide(SelectedTile);
            }
            if (SelectedSpell != null)
            {
                miniInfo.Hide(SelectedSpell);
            }
            if (SelectedSkill != null)
            {
                miniInfo.Hide(SelectedSkill);
            }
            if (p != null)
            {
                // Moving to local zero returns the piece to its place under its hand parent, with
                // an overshoot ease.
                p.transform.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack);
            }
            p = null;
            arrow.Hidden();
            grid.HideAvailableTarget();
            grid.HideAttackTarget();
            Skill_Bar.Side0.Hide();
            Skill_Bar.Side1.Hide();
        }
        #endregion
        #region *drag
        /// <summary>
        /// 拖拽卡牌
        /// </summary>
        /// <param name="piece"></param>
        /// <param name="eventData"></param>
        protected override void BeginDrag(Piece piece, PointerEventData eventData)
        {
            // Init runs before the checks, so an earlier selection is cleared even if this drag is
            // refused; only pieces still in the hand can start a drag.
            Init();
            if (Ignore||piece.Current_Postion != CardState.Hand) { return; }
            p = piece;
            draging = true;
            // Stops any long-press count so that a drag does not open the Infoboard.
            counterOn = false;
            if (rtarget != null)
            {
                PointerExit(rtarget, eventData);
            }
            newavailabletarget = p.Get_Available_Target();
            grid.ShowAvailableTarget(newavailabletarget);
        }
        protected override void Drag(Piece piece, PointerEventData eventData)
        {
            if (Ignore||piece.Current_Postion != CardState.Hand) { return; }
            p = piece;
            draging = true;
            // The piece follows the cursor in world space. Its X and Y are set to the hovered tile
            // so that ShowAttackRange previews the range from there.
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            p.transform.position = point;
            Tile rt = grid.Get_Interested_Target(point) as Tile;
            if (rt != null)
            {
                if (pointingTarget != rt)
                {
                    p.X = rt.X;
                    p.Y = rt.Y;
                    p.ShowAttackRange();
                    pointingTarget = rt;
                }
            }
            else
            {
                p.HideAttackRange();
            }
        }
        protected override void EndDrag(Piece piece, PointerEventData eventData)
        {
            if (Ignore|| piece.Current_Postion != CardState.Hand) { return; }
            p = piece;
            draging = false;
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            Tile rt = grid.Get_Interested_Target(point) as Tile;
            // A drop counts only on a tile offered at BeginDrag. A cost above the current
            // crystals, for example 3 against 2, shows the not-enough warning, and Init then
            // returns the piece.
            if (rt != null && newavailabletarget.Contains(rt))
            {
                if (p.Cost > grid.Ui.manabar.Cristalnb)
                {
                    grid.Ui.manabar.Notenough();
                }
                else
                {
                    // When the battle cry has targets, the tile is kept and those targets are
                    // highlighted. The return skips Init, so p stays set and the piece stays where
                    // it was dropped until a target is clicked.
                    var getBattleCryAvailableTargets = p.GetBattleCryTarget(rt);
                    if (getBattleCryAvailableTargets != null && getBattleCryAvailableTargets.Count > 0)
                    {
                        p.HideAttackRange();
                        grid.HideAvailableTarget();
                        grid.ShowAvailableTarget(getBattleCryAvailableTargets);
                        putted_tile = rt;
                        battle_crying = true;
                        return;
                    }
                    grid.AskPutPiece(rt, p, grid.Side, null);
                    // Clearing p before Init keeps Init from tweening the placed piece back to the
                    // hand.
                    p = null; 
                   
                }
                
            }
            Init();
        }

        /// <summary>
        /// 拖拽法术
        /// </summary>
        /// <param name="piece"></param>
        /// <param name="eventData"></param>

        protected override void BeginDrag(Spell p, PointerEventData eventData)
        {
            Init();
            if (Ignore) { return; }
            draging = true;
            counterOn = false;
            if (rtarget != null)
            {
                PointerExit(rtarget, eventData);
            }
            // Unlike pieces, spells have no hand-position check here.
            newavailabletarget = p.Get_Available_Target();
            grid.ShowAvailableTarget(newavailabletarget);
        }
        protected override void Drag(Spell p, PointerEventData eventData)
        {
            if (Ignore) { return; }
            draging = true;
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            // The arrow runs from the spell to the cursor, and the aiming area is redrawn only
            // when the hovered object changes.
            arrow.Show(p.transform.position, point);
            ISelectableGridObject o = grid.Get_Interested_Target(point);
            if (o != null)
            {
                if (pointingTarget != o)
                {
                    p.ShowAimingArea(o);
                    pointingTarget = o;
                }
            }
            else
            {
                p.HideAimingArea();
            }
        }
        protected override void EndDrag(Spell p, PointerEventData eventData)
        {
            if (Ignore) { return; }
            draging = false;
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            ISelectableGridObject o = grid.Get_Interested_Target(point);
            if (o != null && newavailabletarget.Contains(o))
            {
                if (p.Cost > grid.Ui.manabar.Cristalnb)
                {
                    grid.Ui.manabar.Notenough();
                }
                else
                {
                    grid.AskSpellOnTarget(p, o, grid.Side, new IntPair(-1, -1));
                }

            }
            Init();
        }
        /// <summary>
        /// 拖拽技能
        /// </summary>
        /// <param name="piece"></param>
        /// <param name="eventData"></param>
        protected override void BeginDrag(Skill p, PointerEventData eventData)
        {
            Init();
            // Only the current side's own skill can be dragged, and only while Available_to_use;
            // Drag and EndDrag repeat this check.
            if (Ignore || p.Me.Side != Grid.Current.Side|| !p.Available_to_use) { return; }
            draging = true;
            counterOn = false;
            if (rtarget != null)
            {
                PointerExit(rtarget, eventData);
            }
            newavailabletarget = p.GetAvailableTarget();
            grid.ShowAvailableTarget(newavailabletarget);
        }
        protected override void Drag(Skill p, PointerEventData eventData)
        {
            if (Ignore || p.Me.Side != Grid.Current.Side || !p.Available_to_use) { return; }
            draging = true;
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            arrow.Show(p.transform.position, point);
            ISelectableGridObject o = grid.Get_Interested_Target(point);
            if (o != null)
            {
                if (pointingTarget != o)
                {
                    p.ShowAimingArea(o);
                    pointingTarget = o;
                }
            }
            else
            {
                p.HideAimingArea();
            }
        }
        protected override void EndDrag(Skill p, PointerEventData eventData)
        {
            if (Ignore || p.Me.Side != Grid.Current.Side || !p.Available_to_use) { return; }
            draging = false;
            Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(eventData.position);
            ISelectableGridObject o = grid.Get_Interested_Target(point);
            if (o != null && newavailabletarget.Contains(o))
            {
                if (p.Cost > grid.Ui.manabar.Cristalnb)
                {
                    grid.Ui.manabar.Notenough();
                }
                else
                {
                    grid.AskSkillOnTarget(p, o);
                }

            }
            Init();
        }
        #endregion

        /// <summary>
        /// 点击动作
        /// </summary>
        /// <param name="target"></param>
        protected override void PointerClick(Piece target, PointerEventData eventData)
        {
            // During a battle cry, clicking a listed target places p on putted_tile with that
            // target. Any other click ends the phase through Init, which sends p back to the hand.
            if (battle_crying)
            {
                if (p.GetBattleCryTarget(putted_tile).Contains(target)){
                    grid.AskPutPiece(putted_tile, p, grid.Side, target);
                    p = null;
                }              
                Init();
                return;
            }
            // A piece on the grid alternates displays across clicks. With showingminiinfo at 0 the
            // range is shown and the value becomes 1; the next click shows mini info and sets 2;
            // the click after that shows the range again. A hand piece, or an odd count, shows
            // mini info.
            if (target.Current_Postion == CardState.Grid && showingminiinfo % 2 == 0)
            {
                Init();
                SelectedPiece = target;
                showingminiinfo = 1;
                SelectedPiece.ShowAttackRange();
            }
            else
            {
                Init();
                SelectedPiece = target;
                showingminiinfo = 2;
                miniInfo.Show(SelectedPiece);
            }
        }
        protected override void PointerClick(Tile target, PointerEventData eventData)
        {
            if (battle_crying)
            {
                if (p.GetBattleCryTarget(putted_tile).Contains(target))
                {
                    grid.AskPutPiece(putted_tile, p, grid.Side, target);
                    p = null;
                }
                Init();
                return;
            }
            // Outside a battle cry, a tile click only clears the selection.
            Init();
        }
        protected override void PointerClick(Hero target, PointerEventData eventData)
        {
            // Init hides both skill bars first, so the second click, which only resets
            // showingskill, leaves the skill hidden.
            Init();
            if (!showingskill)
            {
                target.ShowHeroSkill();
                showingskill = true;
            }
            else
            {
                showingskill = false;
            }

        }
        protected override void PointerClick(Spell target, PointerEventData eventData)
        {
            // Init hides the previous spell's mini info, so clicking the same spell again just
            // clears the selection.
            Init();
            if (SelectedSpell != target)
            {
                SelectedSpell = target;
                miniInfo.Show(SelectedSpell);
            }
            else
            {
                SelectedSpell = null;
            }
        }
        protected override void PointerClick(Skill target, PointerEventData eventData)
        {
            // Skill clicks skip Init and toggle the mini info directly.
            if (SelectedSkill != target)
            {
                SelectedSkill = target;
                miniInfo.Show(SelectedSkill);
            }
            else
            {
                miniInfo.Hide(SelectedSkill);
                SelectedSkill = null;
            }

        }
        #region *InfoBoard
        IDescriptable current;
        bool counterOn;
        int counter;
        IMiniDescriptable rtarget;
        /// <summary>
        /// Pressing a describable object starts the long-press count that Update advances;
        /// releasing clears it.
        /// </summary>
        protected override void PointerDown(IDescriptable target, PointerEventData eventData)
        {
            current = target;
            counterOn = true;
        }

        protected override void PointerUp(IDescriptable target, PointerEventData eventData)
        {
            counterOn = false;
            counter = 0;
            current = null;
        }
        #endregion
        private void Update()
        {
            // While a battle cry is pending, the arrow follows the mouse from p and the method
            // returns early, so the long-press count and the right-click reset are skipped.
            if(battle_crying)
            {
                Vector2 point = grid.Gn.Cam.ScreenToWorldPoint(Input.mousePosition);
                arrow.Show(p.transform.position, point);
                ISelectableGridObject o = grid.Get_Interested_Target(point);
                if (o != null)
                {
                    if (pointingTarget != o)
                    {
                        p.ShowAimingArea(o);
                        pointingTarget = o;
                    }
                }
                else
                {
                    p.HideAimingArea();
                }
                return;
            }
            if(counterOn)
            {
                // The count advances once per frame, and the == test fires the Infoboard only once
                // per press, at frame 100 (about 1.7 seconds at 60 frames per second).
                counter++;
                if(counter==100)
                {
                    CustomPrint.Q.print("showinfo", CustomPrint.Q.PrintType.red);
                    StartCoroutine(Infoboard.Show(current));
                }
            }
            else
            {
                counter = 0;
            }
            // Init runs on every frame that the right button is held.
            if (Input.GetMouseButton(1))
            {
                Init();
            }
        }
    }
}

/*
 * Summons a piece onto a random tile around its owner when the configured timing fires. Register
 * and Disregister pass timing to QuickRegister and QuickDisegister. AfterEvent queues an apply
 * event when GoodTimeing accepts the event, and Excute checks timing again, then the optional grid
 * condition and free tiles, before bringing a piece in. The piece is either drawn at random from a
 * hand, deck or graveyard, optionally filtered by Piece_Judgement, or newly created from
 * Piece_To_Summon. In both cases it enters through a queued enter-grid event with the Enter spin
 * animation, and Description assembles matching text from the same fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core.ShortCut;
using Dordaria.Core._Tile;
using Dordaria.Animation.UIAnimation;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._GridEvent;
using DG.Tweening;

namespace Dordaria.Core._Ability
{
    //召唤ability
    public class Summon : Ability
    {
        //触发时机 触发源 召唤物
        [SerializeField]
        private Trigger_Timing timing;
        /// <summary>
        /// When true, Excute stops unless grid_Judgement matches the owner's side.
        /// </summary>
        [SerializeField]
        private bool NeedGridCondition;
        [SerializeField]
        private Storage from;
        /// <summary>
        /// When true, storage candidates must also pass Piece_Judgement with ParameterX, ParameterY
        /// and ParameterZ and the owner as reference.
        /// </summary>
        [SerializeField]
        private bool NeedPieceCondition;
        /// <summary>
        /// Template used only with Storage.Spawn; Description leaves out its name when it is null.
        /// </summary>
        [SerializeField]
        private Piece Piece_To_Summon;
        [SerializeField]
        private Grid.Grid_Judgement grid_Judgement = new Grid.Grid_Judgement();
        [SerializeField]
        private Piece_Judgement Piece_Judgement = new Piece_Judgement();

        public Summon()
        {

        }

        #region calculate，后置无视目标选择（随机召唤）
        public override void AfterEvent(GridEvent e)
        {
            if (e.GoodTimeing(timing, Me))
            {
                GridEventManager.instance.EnQueueEvent(new GridEvent_Apply_Ability()
                {
                    TheAbility = this,
                    Parameter_event = e
                });
            }
        }

        public override void Excute(GridEvent e)
        {
            if (!e.GoodTimeing(timing, Me))
            {
                return;
            }
            CustomPrint.Q.print(Me.Name_Depend_On_Language + "(" + Me.X + "," + Me.Y + ")结算<" + AbilityName + ">",
                                                                                CustomPrint.Q.PrintType.BL);

            //判断本方格是否满足条件
            if (NeedGridCondition && !grid_Judgement.Match(Me.Side))
            {
                return;
            }
            //目标格子选择
            var selects = (List<Tile>)Me.SelectTiles(Attacktypes.square, false);
            // With no tile around the owner nothing is summoned. Otherwise, 6 tiles and a roll of
            // 20 choose index 20 % 6 = 2.
            if (selects.Count == 0)
            {
                return;
            }
            Tile place = selects[Rand.Current.Next() % selects.Count];

            // Any Storage value not listed below summons nothing.
            switch (from)//召唤
            {
                case Storage.MHand:
                case Storage.MDeck:
                case Storage.MGraveyard:
                case Storage.EHand:
                case Storage.EDeck:
                case Storage.EGraveyard://有候选规则从dack、hand、grav选取
                    List<Card> l;
                    if (!NeedPieceCondition)//仅满足卡牌牌库条件即可
                    {
                        // The storage is looked up from both from and the owner's side, then
                        // filtered to pieces.
                        l = Grid.Current[from, Me.Side][x => x is Piece];
                    }
                    else
                    {
                        l = Grid.Current[from, Me.Side][
                            x =>
                            {
                                return x is Piece && Piece_Judgement.Match(x as Piece, ref_p: Me,
                                X: ParameterX, Y: ParameterY, Z: ParameterZ);
                            }];//被卡牌约束的随从
                    }
                    // No candidate means no summon, even though a tile was found.
                    if (l.Count == 0)
                    {
                        return;
                    }

                    // Both branches keep only pieces in l, so the as-cast always gives a piece.
                    Card thecard = l[Rand.Current.Next() % l.Count];
                    // The card leaves its storage at once, while its entry onto the grid happens
                    // when the queued event runs.
                    Grid.Current[from, Me.Side].Remove(thecard);
                    // Summoned pieces get BattleCry 0, and Enter replaces the enter animation.
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid()
                    {
                        ThePiece = thecard as Piece,
                        Override_Enter_Animation = (piece, trs) => { Performance.Adds(Enter(piece, trs)); },
                        Coordinates = place.Coordinate,
                        Side = Me.Side,
                        source = this,
                        BattleCry = 0
                    }
                        );
                    break;
                // Spawn creates a fresh piece from the template on the owner's side instead of
                // taking one out of a storage.
                case Storage.Spawn://召唤本游戏中未曾拥有过的卡
                    GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid()
                    {
                        ThePiece = Piece.Create_Piece(Piece_To_Summon, Me.Side),
                        Override_Enter_Animation = (piece, trs) => { Performance.Adds(Enter(piece, trs)); },
                        Coordinates = place.Coordinate,
                        Side = Me.Side,
                        source = this,
                        BattleCry = 0
                    }
                    );
                    break;
            }
        }
        #endregion

        #region description
        public override string Description
        {
            get
            {
                // Text is built in a fixed order: the timing, then the optional grid condition
                // wrapped in if/then words, then the source part, and last the closing phrase
                // about the owner's surroundings.
                string s = string.Empty;
                s += Str(timing).Value;
                if (NeedGridCondition)
                {
                    s += new Multiple_Language_String("如果", "higher", string.Empty, string.Empty).Value;
                    s += grid_Judgement.ToString();
                    s += new Multiple_Language_String("则", "higher", string.Empty, string.Empty).Value;
                }
                switch (from)
                {
                    case Storage.MHand:
                    case Storage.MDeck:
                    case Storage.MGraveyard:
                    case Storage.EHand:
                    case Storage.EDeck:
                    case Storage.EGraveyard:
                        s += new Multiple_Language_String("从", "higher", string.Empty, string.Empty).Value;
                        // Ope_Short.Str gives the text for the storage chosen by from.
                        s += Ope_Short.Str(this.from).Value;
                        s += new Multiple_Language_String("召唤一名", "higher", string.Empty, string.Empty).Value;
                        if (NeedPieceCondition)
                        {
                            s += this.Piece_Judgement.ToString();
                        }
                        else
                        {
                            s += new Multiple_Language_String("随机随从", "higher", string.Empty, string.Empty).Value;
                        }
                        break;
                    case Storage.Spawn:
                        s += new Multiple_Language_String("生成一名", "higher", string.Empty, string.Empty).Value;
                        if (Piece_To_Summon != null)
                        {
                            s += "[" + Piece_To_Summon.Name_Depend_On_Language + "]";
                        }
                        break;
                }
                s += new Multiple_Language_String("到自己的周围", "higher", string.Empty, string.Empty).Value;
                return s;
            }
        }
        #endregion

        #region register
        public override void Register()
        {
            QuickRegister(timing);
        }

        public override void Disregister()
        {
            QuickDisegister(timing);
        }
        #endregion

        #region animation
        //转转转
        private IEnumerator Enter(Piece thePiece, Transform parent)
        {
            // The piece stays hidden while it is reparented and reset, so it first shows already
            // turned 90° on Y and scaled to 1.8.
            thePiece.Visible = false;
            thePiece.transform.SetParent(parent);
            parent.SetAsLastSibling();
            thePiece.transform.localPosition = Vector3.zero;
            thePiece.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            thePiece.transform.localScale = new Vector3(1.8f, 1.8f);
            thePiece.Visible = true;
            // It spins back to 0° over 0.8 s with an elastic ease. Performing is cleared right
            // away, so other performances do not wait for the spin.
            thePiece.transform.DORotate(Vector3.zero, 0.8f, RotateMode.Fast).SetEase(Ease.OutElastic).Play();
            Performance.Performing = false;
            yield return null;
        }
        #endregion
    }
}

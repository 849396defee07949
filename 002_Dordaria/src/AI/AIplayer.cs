/*
 * Provides the base for a computer opponent that plays side 1 of the grid, as opposed to side 0,
 * whose pieces the analysis helpers score. StartPreset drives setup: it sets the AI deck through
 * SetAIDeck, hands the grid setting from PreSetGrid to the caller, waits one frame, then starts
 * the Thinking and Talking coroutines that run for the rest of the match. Every game action goes
 * through the Gnl network object, which must be assigned before any action, hand or analysis call.
 * The analysis helpers fill AnalyseMatrix grids with per-cell scores, and FindMin or FindMax then
 * picks the best cells.
 */
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.NetCommunication;
using GridManager = Dordaria.Core.Grid;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Dordaria.Animation.UIAnimation;
using System;
using Dordaria.Core._Ability;
using Dordaria.Core._Tile;
using Dordaria.Struct;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria._GridEvent;
using Dordaria._Selector;
using CustomPrint;

namespace Dordaria.AI
{
    public abstract class AIplayer : MonoBehaviour, IGridEventListener
    {

        //------------------------AI参数
        public static Difficulty Current_AI_Level
        {
            get
            {
                return GlobalConstants.PlayerSetting.Difficulty;
            }
        }

        /// <summary>
        /// Easy gives 80, Normal gives 40, and any other difficulty falls through to 0; the same
        /// pattern applies to the two chance properties below.
        /// </summary>
        public static int Random_Chance
        {
            get
            {
                switch (Current_AI_Level)
                {
                    case Difficulty.Easy:
                        return 80;
                    case Difficulty.Normal:
                        return 40;
                }
                return 0;
            }
        }

        public static int Skip_Chance
        {
            get
            {
                switch (Current_AI_Level)
                {
                    case Difficulty.Easy:
                        return 80;
                    case Difficulty.Normal:
                        return 40;
                }
                return 0;
            }
        }

        public static int Mistake_Chance
        {
            get
            {
                switch (Current_AI_Level)
                {
                    case Difficulty.Easy:
                        return 40;
                    case Difficulty.Normal:
                        return 20;
                }
                return 0;
            }
        }
        //------------------------必须存在的工具
        [SerializeField]
        [Tooltip("胜利之后将会转到的场景名")]
        private string winscene;
        [SerializeField]
        [Tooltip("失败之后将会转到的场景名")]
        private string lostscene;
        [Tooltip("本关卡的ID，用来上传给服务器")]
        public string levelname;
        [Tooltip("转回主菜单时，应该去到哪个子菜单")]
        public Other.MainSceneObjectActiver.MainSceneUnlockInfo PositionInMainScene;

        /// <summary>
        /// Set through Gnl; the g and MyHand shortcuts and every AI_ action dereference it, so they
        /// throw until it is assigned.
        /// </summary>
        private GridnetworkLocal gnl;

        private Hero hero;
        private Hand myhand;
        //------------------------有默认实现的初始化
        protected virtual GridManager.Game_Setting PreSetGrid()
        {
            // Default setting uses the Puzzle score rule; subclasses override this to change what
            // StartPreset passes to its callback.
            return new GridManager.Game_Setting(GridManager.Score_Rule.Puzzle);
        }

        public virtual void AskMap(Action<string> callback)
        {
            // Invokes the callback synchronously with a fixed map name; overrides may answer
            // later.
            callback("General");
        }

        public abstract IEnumerator Askdeck(int n);

        protected bool AllowToPlay
        {
            get
            {
                // Both conditions must hold: the global animation gate must allow actions and the
                // grid must report side 1, the AI's side used everywhere in this class, as the
                // acting side.
                return Animation.UIAnimation.Performance.AllowPlayerAction && GridManager.Current.Current_acting_side == 1;
            }
        }

        /// <summary>
        /// Only read through AllowToTalk; nothing in this base class sets it, so subclasses own its
        /// value.
        /// </summary>
        protected bool talking = false;

        protected bool AllowToTalk
        {
            get
            {
                return talking;
            }
        }

        //是否一直尝试着下棋
        protected virtual IEnumerator Thinking()
        {
            // Endless loop; it ends only when the object is destroyed or deactivated, so each turn
            // the base AI waits for its turn, pauses one second and passes without playing.
            while (true)
            {
                yield return new WaitUntil(() => AllowToPlay);
                yield return new WaitForSeconds(1f);
                AI_Endturn();
            }
        }

        protected virtual IEnumerator Talking()
        {
            yield return null;
        }

        /// <summary>
        /// Runs act after delay seconds and then clears the global Performing flag, so a caller
        /// that set that flag before starting this coroutine gets it released after act runs.
        /// </summary>
        protected IEnumerator Tmp(Action act, float delay = 0)
        {
            yield return new WaitForSeconds(delay);
            act();
            Animation.UIAnimation.Performance.Performing = false;
        }

        public virtual IEnumerator StartPreset(Action<GridManager.Game_Setting> donecallback)
        {
            // Order matters: the deck is set before donecallback starts loading, and the one-frame
            // yield lets that loading begin before the AI starts acting.
            Q.print("开始对战场进行预设", Q.PrintType.Program);

            //4.设置AI的卡组
            yield return StartCoroutine(SetAIDeck());
            //通知Game开始载入
            donecallback(PreSetGrid());

            yield return null;
            //开始下棋和说话
            StartCoroutine(Thinking());
            StartCoroutine(Talking());
        }

        protected virtual IEnumerator SetAIDeck()
        {
            // An empty name list gives the enemy a deck with no cards under the fixed puzzle hero,
            // with -1 as the deck key.
            List<string> deckset = new List<string>();
            yield return StartCoroutine(GridManager.Current.SetMyEnemy(new GameDeckInfo() { pk_hero = "puzzleboss", deck_name = "empty", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));

            yield return null;
        }

        //在指定位置预先放置一个棋子
        public void Preput(int x, int y, int n, string pn, int player, int tx = -1, int ty = -1, int bloodpact = 0, Action<Piece> onPut = null)
        {
            // The piece is created without a parent or source and only reaches the board when the
            // queued enter event is processed, so it is not on the grid when Preput returns.
            Piece piece = Piece.Create_Piece(pn, player, (Transform)null, (IPieceSource)null);
            GridEvent_Piece_Enter_Grid enter = new GridEvent_Piece_Enter_Grid()
            {
                ThePiece = piece,
                Side = player,
                Coordinates = new IntPair(x, y)
            };
            // Runs when the event resolves; if the piece did not end up set on the event,
            // Blood_Pact is skipped but onPut is still called with null.
            enter.Callback += (GridEvent_Piece_Enter_Grid eve) =>
            {
                if (eve.ThePiece != null && bloodpact != 0)
                {
                    eve.ThePiece.Abilitylist.Add<Blood_Pact>(bloodpact, null, null, null, null);
                }
                onPut?.Invoke(eve.ThePiece);
            };
            GridEventManager.instance.EnQueueEvent(enter);
        }

        public Hero AIHero
        {
            get
            {
                if (hero == null)
                {
                    // Looked up once from the grid for side 1 and cached on first read.
                    hero = GridManager.Current.GetHero_By_Side(1);
                }
                return hero;
            }
        }


        //AI下棋操作
        protected void AI_PutPiece(int x, int y, int n,int tx=-1,int ty=-1)
        {
            Gnl.PutPiece(x, y, n, 1);
        }

        /// <summary>
        /// A random index among the hand's cards that the AI's crystals can pay for.
        /// </summary>
        protected int RandomAffordableCardIndex()
        {
            // Collects the indices of cards whose cost is no higher than side 1's mana and picks
            // one at random. Example: costs [3, 1, 5] with 3 mana give [0, 1]; a random 7 gives 7
            // % 2 = 1, so index 1. Callers must ensure at least one card is affordable, since with
            // none the count is 0 and the modulo throws DivideByZeroException.
            List<int> affordable = new List<int>();
            for (int i = 0; i < MyHand.Current_Number; i++)
            {
                if (MyHand.Get_Card(i, true).Cost <= GridManager.Current.Count_Mana(1))
                {
                    affordable.Add(i);
                }
            }
            return affordable[Rand.Current.Next() % affordable.Count];
        }

        protected void AI_DrawCard()
        {
            Gnl.DrawCardManually(1);
        }

        protected void Ai_Use_Skill(int n, int x, int y, Action<GridEvent_Use_Skill> callback = null)
        {
            // An occupied tile is targeted through its piece, an empty one as the tile itself.
            Tile tile = Gnl.g.Tilelist[x, y];
            ISelectableGridObject target;
            if (tile.Piece != null)
            {
                target = tile.Piece;
            }
            else
            {
                target = tile;
            }

            Gnl.SkillOnTarget(n, target, 1, callback);
        }

        protected void AI_Endturn()
        {
            Gnl.Endturn(0, Gnl.g.Nbturn);
        }

        public virtual void BeforeEvent(GridEvent e)
        {
           
        }

        public virtual void AfterEvent(GridEvent e)
        {
            
        }


        public GridnetworkLocal Gnl { get => gnl; set => gnl = value; }
        protected Grid g => Gnl.g;

        /// <summary>
        /// Caches the grid's Ehand on first access, so it assumes Gnl and its grid are already set.
        /// </summary>
        protected Hand MyHand
        {
            get
            {
                if (myhand == null)
                {
                    myhand = Gnl.g.Ehand;
                }

                return myhand;
            }
        }

        public virtual string Winscene => winscene;

        public virtual string Lostscene => lostscene;




        #region 分析模组
        /// <summary>
        /// For each side-0 piece, every cell in each of its attack-range groups gains that piece's
        /// current attack, or 1 when countAttack is false. Example: pieces with attack 2 and 3 both
        /// reaching (1,1) give 5 there, or 2 without countAttack.
        /// </summary>
        public AnalyseMatrix AnalyseRisk(bool countAttack = true)
        {
            // Sized from the game setting but filled by walking Tilelist, so both must share the
            // same dimensions.
            AnalyseMatrix mat = new AnalyseMatrix(GridManager.Current.Game_setting.width, GridManager.Current.Game_setting.height);

            Tile[,] t = Gnl.g.Tilelist;
            int length = t.GetLength(0), width = t.GetLength(1);
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    Tile tile = t[i, j];
                    Piece piece = tile.Piece;
                    if (piece != null && piece.Side == 0)
                    {
                        List<List<IntPair>> c = piece.Calculateattackrange();
                        foreach (List<IntPair> v in c)
                        {
                            foreach (IntPair iu in v)
                            {
                                if (countAttack)
                                {
                                    mat[iu.x, iu.y] += piece.Current_Attack;
                                   

                                }
                                else
                                {
                                    mat[iu.x, iu.y]++;
                                }
                            }
                        }

                    }
                }
            }

            return mat;
        }

        public List<List<IntPair>> Calculateattackrange(Attacktypes attacktype, int X, int Y)
        {
            return Piece.Calculateattackrange(attacktype, X, Y);
        }

        /// <summary>
        /// Scores each cell by how many side-0 pieces an attacker of the given type would reach
        /// from there; a coordinate listed in more than one group counts once per listing.
        /// </summary>
        public AnalyseMatrix AnalyseCoverRange(Attacktypes attacktype)
        {
            AnalyseMatrix mat = new AnalyseMatrix(GridManager.Current.Game_setting.width, GridManager.Current.Game_setting.height);

            for (int x = 0; x < GridManager.Current.Game_setting.width; x++)
            {
                for (int y = 0; y < GridManager.Current.Game_setting.height; y++)
                {
                    List<List<IntPair>> c = Calculateattackrange(attacktype, x, y);
                    int s = 0;
                    foreach (List<IntPair> v in c)
                    {
                        foreach (IntPair iu in v)
                        {
                            Piece piece = Gnl.g.Tilelist[iu.x, iu.y].Piece;
                            if (piece != null && piece.Side == 0)
                            {
                                s += 1;
                            }
                        }
                    }

                    mat[x, y] = s;
                }
            }

            return mat;
        }

        public void FilterUnAvailble(List<IntPair> v)
        {
            // Iterates over an array copy because removing from the list while enumerating it
            // directly would throw.
            foreach (IntPair iu in v.ToArray())
            {
                if (Gnl.g.Tilelist[iu.x, iu.y].Piece != null)
                {
                    v.Remove(iu);
                }
            }
        }

        /// <summary>
        /// Returns the coordinates of every empty tile, read from each tile's own X and Y.
        /// </summary>
        public List<IntPair> AllAvailble()
        {
            List<IntPair> t = new List<IntPair>();
            Tile[,] t2 = Gnl.g.Tilelist;
            int length = t2.GetLength(0), width = t2.GetLength(1);
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    Tile tile = t2[i, j];

                    if (tile.Piece == null)
                    {
                        t.Add(new IntPair(tile.X, tile.Y));
                    }
                }
            }

            return t;
        }
        #endregion
    }

    /// <summary>
    /// Wraps a float grid; copies of this struct share the same array, so a write through any copy
    /// is seen by all, and a default instance has no array and throws on access.
    /// </summary>
    public struct AnalyseMatrix
    {
        private float[,] mat;

        public AnalyseMatrix(int i, int j)
        {
            mat = new float[i, j];
        }

        /// <summary>
        /// Keeps the passed array itself, so later changes to it show through the matrix.
        /// </summary>
        public AnalyseMatrix(float[,] mat)
        {
            this.mat = mat;
        }
        public float this[int i, int j]
        {
            get
            {
                return mat[i, j];
            }
            set
            {
                mat[i, j] = value;
            }
        }

        /// <summary>
        /// Result takes m1's dimensions, so m2 must be at least as large; this and the two
        /// operators below allocate a new matrix and leave their inputs unchanged.
        /// </summary>
        public static AnalyseMatrix operator +(AnalyseMatrix m1, AnalyseMatrix m2)
        {
            AnalyseMatrix mat = new AnalyseMatrix(m1.mat.GetLength(0), m1.mat.GetLength(1));
            for (int i = 0; i < m1.mat.GetLength(0); i++)
            {
                for (int j = 0; j < m1.mat.GetLength(1); j++)
                {
                    mat[i, j] = m1[i, j] + m2[i, j];
                }
            }
            return mat;
        }

        public static AnalyseMatrix operator -(AnalyseMatrix m1, AnalyseMatrix m2)
        {
            AnalyseMatrix mat = new AnalyseMatrix(m1.mat.GetLength(0), m1.mat.GetLength(1));
            for (int i = 0; i < m1.mat.GetLength(0); i++)
            {
                for (int j = 0; j < m1.mat.GetLength(1); j++)
                {
                    mat[i, j] = m1[i, j] - m2[i, j];
                }
            }
            return mat;
        }

        public static AnalyseMatrix operator *(AnalyseMatrix m1, float n)
        {
            AnalyseMatrix mat = new AnalyseMatrix(m1.mat.GetLength(0), m1.mat.GetLength(1));
            for (int i = 0; i < m1.mat.GetLength(0); i++)
            {
                for (int j = 0; j < m1.mat.GetLength(1); j++)
                {
                    mat[i, j] = m1[i, j] * n;
                }
            }
            return mat;
        }

        /// <summary>
        /// Scans only indices 0 to 6 in each dimension, so the matrix must be at least 7 by 7.
        /// Equal values are collected and a strictly smaller one restarts the list. Example: row 0
        /// holding 2, 1, 1 and larger values elsewhere yields (0,1) and (0,2).
        /// </summary>
        public List<IntPair> FindMin()
        {
            List<IntPair> result = new List<IntPair>();
            float tmp = float.PositiveInfinity;
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    if (mat[i, j] <= tmp)
                    {
                        if (mat[i, j] < tmp)
                        {
                            result.Clear();
                            tmp = mat[i, j];
                        }

                        result.Add(new IntPair(i, j));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirror of FindMin: ties are kept and a strictly larger value clears the earlier results.
        /// </summary>
        public List<IntPair> FindMax()
        {
            List<IntPair> result = new List<IntPair>();
            float tmp = float.NegativeInfinity;
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 7; j++)
                {
                    if (mat[i, j] >= tmp)
                    {
                        if (mat[i, j] > tmp)
                        {
                            result.Clear();
                            tmp = mat[i, j];
                        }

                        result.Add(new IntPair(i, j));
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// The public constructor always throws, so instances come only from Zero, which uses the
    /// private constructor and allocates a width by height grid.
    /// </summary>
    public class Grid_Score
    {
        private float[,] mat;
        public Grid_Score()
        {
            throw new Exception();
        }

        private Grid_Score(int a)
        {

        }

        public static Grid_Score Zero()
        {
            Grid_Score g = new Grid_Score(1);
            g.mat = new float[GridManager.Current.Game_setting.width, GridManager.Current.Game_setting.height];
            return g;
        }
    }
}

/*
 * Concrete game events. Each class keeps static before and after listener lists, so listeners
 * subscribe per event type rather than per instance, and each also holds a static instance field.
 * Cancellable events call TriggerBefore, check successful, perform the effect through the grid,
 * piece or storage, and then call TriggerAfter. Notice-only events (game start, battle phase start
 * and end, enter and exit storage) only call TriggerAfter. Events with a Callback invoke it after
 * the main branch, so it still runs when a listener cancelled the event. ToString output is what
 * the manager prints before each event executes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core;
using Dordaria._Selector;

namespace Dordaria._GridEvent
{

    public class GridEvent_Game_Start : GridEvent
    {
        public GridEvent_Game_Start() { }
        /// <summary>
        /// These lists are static, so every GridEvent_Game_Start shares them, and a listener
        /// registered through any instance is triggered by all of them.
        /// </summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        /// <summary>
        /// A shared instance of the type. Because registration goes to the static lists,
        /// registering through it is the same as registering through any other instance.
        /// </summary>
        public static GridEvent_Game_Start instance = new GridEvent_Game_Start();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        /// <summary>
        /// Has no before phase and no effect of its own; it only notifies after-listeners, and
        /// successful is not consulted.
        /// </summary>
        protected override void RealExcute()
        {
            TriggerAfter();
        }
    }

    /// <summary>
    /// 集中
    /// </summary>
    public class GridEvent_Focus : GridEvent
    {
        public GridEvent_Focus() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Piece ThePiece;
        public static GridEvent_Focus instance = new GridEvent_Focus();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }
        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? ("{" + ThePiece.ToString() + "}") : "null") +
                "\n";
        }
        /// <summary>
        /// If a before-listener clears successful, neither Focus nor the after-listeners run.
        /// ThePiece is used without a null check, so it must be assigned before the event executes.
        /// </summary>
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                ThePiece.Focus(this);
                TriggerAfter();
            }
        }
    }

    public class GridEvent_Battle_Phase_Start : GridEvent
    {
        public GridEvent_Battle_Phase_Start() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Battle_Phase_Start instance = new GridEvent_Battle_Phase_Start();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }
        protected override void RealExcute()
        {
            TriggerAfter();
        }
    }


    public class GridEvent_Recover : GridEvent
    {
        public GridEvent_Recover() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Piece ThePiece;
        public static GridEvent_Recover instance = new GridEvent_Recover();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? ("{" + ThePiece.ToString() + "}") : "null") +
                "\n";
        }

        /// <summary>
        /// Same cancellable pattern as focus: the piece recovers, and after-listeners fire, only
        /// while successful is still true.
        /// </summary>
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                ThePiece.Recover(this);
                TriggerAfter();
            }
        }
    }

    public class GridEvent_After_Battle_Phase_End : GridEvent
    {
        public GridEvent_After_Battle_Phase_End() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        /// <summary>
        /// Side appears only in ToString; RealExcute does not read it.
        /// </summary>
        public int Side;
        public static GridEvent_After_Battle_Phase_End instance = new GridEvent_After_Battle_Phase_End();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }
        public override string ToString()
        {
            return "Side=" + Side +
                "\n";
        }
        protected override void RealExcute()
        {
            TriggerAfter();
        }
    }

    public class GridEvent_Piece_Battle_Action : GridEvent
    {
        public GridEvent_Piece_Battle_Action() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Piece ThePiece;
        public static GridEvent_Piece_Battle_Action instance = new GridEvent_Piece_Battle_Action();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? ("{" + ThePiece.ToString() + "}") : "null") +
                "\n";
        }
        /// <summary>
        /// Cancellable like focus: BattleAction runs only while successful is still true.
        /// </summary>
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                ThePiece.BattleAction(this);
                TriggerAfter();
            }
        }
    }

    public class GridEvent_Piece_Enter_Grid : GridEvent
    {
        public GridEvent_Piece_Enter_Grid() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Piece ThePiece;
        /// <summary>
        /// How many times the piece's battle cry runs after placement; 0 skips it, and 2 runs it
        /// twice.
        /// </summary>
        public int BattleCry;
        public ISelectableGridObject BattleCry_Target;
        public IntPair Coordinates;
        public int Side;
        public IPieceSource source;

        public event Action<GridEvent_Piece_Enter_Grid> Callback;

        /// <summary>
        /// Default handling for an occupied target tile, passed straight to RealPutPiece.
        /// </summary>
        public PutMode putMode = PutMode.PutAroundIfFilled;

        /// <summary>
        /// When set, these replace the piece's own putting and landing animations; each receives
        /// the placed piece and its tile's transform.
        /// </summary>
        public Action<Piece, Transform> Override_Enter_Animation = null;
        public Action<Piece, Transform> Override_Land_Animation = null;

        public static GridEvent_Piece_Enter_Grid instance = new GridEvent_Piece_Enter_Grid();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? ("{" + ThePiece.ToString() + "}") : "null") +
                "\nBattleCry=" + BattleCry +
                "\nBattleCry_Target=" + (BattleCry_Target != null ? ("{" + BattleCry_Target.ToString() + "}") : "null") +
                "\nCoordinates={" + Coordinates.ToString() + "}" +
                "\nSide=" + Side +
                "\nsource=" + (source != null ? ("{" + source.ToString() + "}") : "null") +
                "\nputMode=" + putMode.ToString() +
                "\n";
        }
        public enum PutMode
        {
            CancelIfFilled,
            PutAroundIfFilled,
            PutRandomIfFilled,
            CleanTileIfFilled
        }
        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                // The 'put' statistic is counted only for pieces on the grid's current side. It is
                // counted before placement, so it increments even if RealPutPiece then places
                // nothing.
                if (ThePiece.Side == Grid.Current.Side)
                {
                    Grid_Statistic.Update("put", 1);
                }
                // ThePiece is replaced by whatever RealPutPiece returns; null means nothing was
                // placed, and the code below checks for that.
                ThePiece = Grid.Current.RealPutPiece(ThePiece, Coordinates, Side, BattleCry, putMode);
                if (ThePiece != null) CustomPrint.Q.print(ThePiece.Piece_Name_Depend_On_Language + " 进入战场位置 " + Coordinates);
                
                // Animations run only when a piece was actually placed.
                if (ThePiece != null)
                {
                    if (Override_Enter_Animation != null)
                        Override_Enter_Animation(ThePiece, ThePiece.Tile.transform);
                    else ThePiece.PuttingAnimation();
                    // Battle cries resolve after the enter animation and before the
                    // after-listeners, so listeners see their effects. For example, BattleCry = 2
                    // calls ThePiece.BattleCry(this) twice; the landing animation comes last.
                    for (int i = 0; i < BattleCry; i++)
                        ThePiece.BattleCry(this);
                    TriggerAfter();
                    if (Override_Land_Animation != null)
                        Override_Land_Animation(ThePiece, ThePiece.Tile.transform);
                    else ThePiece.LandingAnimation();
                }
            }

            // Runs even when a listener cancelled the event or placement failed. After a failed
            // put ThePiece is null, while after a cancel it is still the piece passed in.
            if (Callback != null)
                Callback(this);
        }
    }

    public class GridEvent_Piece_Return_To_Storage : GridEvent
    {
        public GridEvent_Piece_Return_To_Storage() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Piece ThePiece;
        public ICard_Storage TheStorage;

        public event Action<GridEvent_Piece_Return_To_Storage> Callback;
        public static GridEvent_Piece_Return_To_Storage instance = new GridEvent_Piece_Return_To_Storage();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "ThePiece=" + (ThePiece != null ? ("{" + ThePiece.ToString() + "}") : "null")
                + "\nTheStorage=" + (TheStorage != null ? ("{" + TheStorage.ToString() + "}") : "null") +
                "\n";
        }

        protected override void RealExcute()
        {
            //在手里,地牢里的同名牌会自动去除,写在这里是为了方便统计而产生的判定
            if (ThePiece.Storage != null) return;

            TriggerBefore();
            if (successful)
            {
                if (ThePiece.Side == Grid.Current.Side)
                {
                    Grid_Statistic.Update("return_to_hand", 1);
                }

                // The piece leaves the grid before it is added to storage. Add_Card's result
                // replaces ThePiece through an as cast, so ThePiece becomes null if the storage
                // returns something other than a Piece.
                Grid.Current.Remove_Piece(ThePiece);
                ThePiece = TheStorage.Add_Card(ThePiece) as Piece;
                TriggerAfter();

            }
            if (Callback != null)
            {
                Callback(this);
            }
        }
    }

    public class GridEvent_Enter_Storage : GridEvent
    {
        public GridEvent_Enter_Storage() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Card TheCard;
        public ICard_Storage TheStorage;
        public static GridEvent_Enter_Storage instance = new GridEvent_Enter_Storage();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "TheCard=" + (TheCard != null ? ("{" + TheCard.ToString() + "}") : "null") +
                "\nTheStorage=" + (TheStorage != null ? ("{" + TheStorage.ToString() + "}") : "null") +
                "\n";
        }
        protected override void RealExcute()
        {
            // No effect of its own; it only runs after-listeners, and successful is not consulted.
            TriggerAfter();
        }
    }


    public class GridEvent_Exit_Storage : GridEvent
    {
        public GridEvent_Exit_Storage() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Card TheCard;
        public ICard_Storage TheStorage;
        public static GridEvent_Exit_Storage instance = new GridEvent_Exit_Storage();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "TheCard=" + (TheCard != null ? ("{" + TheCard.ToString() + "}") : "null") +
                "\nTheStorage=" + (TheStorage != null ? ("{" + TheStorage.ToString() + "}") : "null") +
                "\n";
        }
        protected override void RealExcute()
        {
            // No effect of its own; it only runs after-listeners, and successful is not consulted.
            TriggerAfter();
        }
    }

    public class GridEvent_Transfer_Storage : GridEvent
    {
        public GridEvent_Transfer_Storage() { }
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public Card TheCard;
        public ICard_Storage Depart;
        public ICard_Storage Destination;

        public event Action<GridEvent_Transfer_Storage> Callback;
        public static GridEvent_Transfer_Storage instance = new GridEvent_Transfer_Storage();
        public override List<IGridEventListener> GetBefore()
        {
            return Lbefore;
        }
        public override List<IGridEventListener> GetAfter()
        {
            return Lafter;
        }

        public override string ToString()
        {
            return "TheCard=" + (TheCard != null ? ("{" + TheCard.ToString() + "}") : "null") +
                "\nDepart=" + (Depart != null ? ("{" + Depart.ToString() + "}") : "null") +
                "\nDestination=" + (Destination != null ? ("{" + Destination.ToString() + "}") : "null") +
                "\n";
        }
        protected override void RealExcute()
        {
            // With no card given, the card at index 0 of Depart is taken, so Depart must be set on
            // this path. An empty Depart ends the event with no listeners and no callback.
            if (TheCard == null)
            {
                if (Depart.Current_Number == 0) return;
                //默认开顶部的盲盒
                TheCard = Depart.Get_Card(0, true);
            }
            // Listeners see the chosen card in TheCard, including one just taken from Depart, and
            // can cancel the move.
            TriggerBefore();

            if (successful)
            {
                // Depart is checked here, so a given card with no source is simply added to
                // Destination.
                if (Depart != null)
                    Depart.Remove(TheCard);
                Destination.Add_Card(TheCard);
                TriggerAfter();
            }

            if (Callback != null)
            {
                Callback(this);
            }
        }
    }
}

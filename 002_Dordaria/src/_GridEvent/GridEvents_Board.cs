/*
 * Board events: moving pieces, running a tile's effect and changing a tile's kind. Each class
 * keeps its own static before and after listener lists and a shared instance, and each RealExcute
 * follows one pattern: TriggerBefore, then, only if successful, the change through Grid.Current,
 * then TriggerAfter. An event that is not successful after its before listeners changes nothing
 * and calls no after listeners. Moves are resolved together: every target cell is fixed first,
 * then failing moves are dropped until none fails, and the Grid gets the kept moves and the
 * failures in one call.
 */
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Tile;

namespace Dordaria._GridEvent
{
    /// <summary>Moves pieces together; a move whose cell is off the board, taken by a piece that stays, or wanted by another move fails.</summary>
    public class GridEvent_Piece_Move : GridEvent
    {
        /// <summary>
        /// Static, so every GridEvent_Piece_Move shares these lists; GetBefore and GetAfter hand
        /// them to the base class.
        /// </summary>
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Piece_Move instance = new GridEvent_Piece_Move();
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }

        public List<MoveInfo> moveInfo = new List<MoveInfo>();

        public class MoveInfo
        {
            /// <summary>
            /// absolute takes coordinate as the target cell; relative adds it to the piece's
            /// current cell, so (1,0) from (2,3) gives (3,3).
            /// </summary>
            public enum MoveType { absolute, relative }
            public Piece ThePiece;
            public IntPair coordinate;
            public MoveType moveType;
        }

        /// <summary>
        /// A move dropped during resolution, with the cell it had aimed at.
        /// </summary>
        public class MoveFailedInfo
        {
            public Piece ThePiece;
            public IntPair plannedPosition;
        }

        public override string ToString()
        {
            string result = "";
            foreach (MoveInfo m in moveInfo)
                result += "ThePiece={" + m.ThePiece + "} " + m.moveType + " " + m.coordinate + "\n";
            return result;
        }

        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                Grid g = Grid.Current;
                // Targets are fixed from the positions before any piece moves.
                Dictionary<MoveInfo, IntPair> planned = new Dictionary<MoveInfo, IntPair>();
                foreach (MoveInfo m in moveInfo)
                    planned[m] = m.moveType == MoveInfo.MoveType.absolute ? m.coordinate : m.ThePiece.Coordinate + m.coordinate;
                List<MoveInfo> moving = new List<MoveInfo>(moveInfo);
                List<MoveFailedInfo> failed = new List<MoveFailedInfo>();
                bool changed = true;
                // Repeats until a pass drops nothing, since a dropped move leaves its piece in
                // place, where it can block a move kept earlier. With A at (0,0) going to (1,0), B
                // at (1,0) going to (2,0) and C staying at (2,0): the first pass keeps A, as B is
                // still moving, and drops B; the second pass then drops A.
                while (changed)
                {
                    changed = false;
                    // Iterates a copy so that moves can be removed from moving inside the loop.
                    foreach (MoveInfo m in moving.ToArray())
                    {
                        IntPair p = planned[m];
                        Piece there = g[p];
                        // Drops the move if its cell is off the board, if any other move aims at
                        // the same cell (checked against all moves, dropped ones included, so both
                        // fail), or if a piece that is not moving holds it; two pieces swapping
                        // cells both pass.
                        if (p.x < 0 || p.y < 0 || p.x >= g.Tilelist.GetLength(0) || p.y >= g.Tilelist.GetLength(1)
                            || moveInfo.Exists(o => o != m && planned[o] == p)
                            || (there != null && !moving.Exists(o => o.ThePiece == there)))
                        {
                            moving.Remove(m);
                            failed.Add(new MoveFailedInfo { ThePiece = m.ThePiece, plannedPosition = p });
                            changed = true;
                        }
                    }
                }
                // Pieces and their target cells go as two lists in the same order.
                g.MovePiece(new KeyValuePair<List<Piece>, List<IntPair>>(moving.ConvertAll(m => m.ThePiece), moving.ConvertAll(m => planned[m])), failed);
                TriggerAfter();
            }
        }
    }

    /// <summary>A tile's effect, run with the trigger type it was created with.</summary>
    public class GridEvent_TileEffect : GridEvent
    {
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_TileEffect instance = new GridEvent_TileEffect();
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }

        public Tile TheTile;
        public GridEvent Parameter_event;
        public List<object> addition_parameter;

        public override string ToString()
        {
            // River and Abyss tiles give the event itself as its parameter.
            return "TheTile=" + (TheTile != null ? "{" + TheTile + "}" : "null") + "\nParameter_event=" + (Parameter_event == this ? "itself" : Parameter_event != null ? "{" + Parameter_event + "}" : "null") + "\n";
        }

        protected override void RealExcute()
        {
            // The listeners overwrite triggerType, so the one given at creation is kept first.
            TriggerType type = triggerType;
            TriggerBefore();
            if (successful)
            {
                // Runs with the type saved above, not the current triggerType.
                TheTile.Excute(Parameter_event, type);
                TriggerAfter();
            }
        }
    }

    /// <summary>Turns a tile into another kind of tile.</summary>
    public class GridEvent_Tile_Transformation : GridEvent
    {
        static List<IGridEventListener> Lbefore = new List<IGridEventListener>();
        static List<IGridEventListener> Lafter = new List<IGridEventListener>();
        public static GridEvent_Tile_Transformation instance = new GridEvent_Tile_Transformation();
        public override List<IGridEventListener> GetBefore() { return Lbefore; }
        public override List<IGridEventListener> GetAfter() { return Lafter; }

        public Tile TheTile;
        public string TileType;

        public override string ToString()
        {
            return "TheTile=" + (TheTile != null ? "{" + TheTile + "}" : "null") + "\nTileType=" + TileType + "\n";
        }

        protected override void RealExcute()
        {
            TriggerBefore();
            if (successful)
            {
                Grid.Current.Tile_Transformation(TheTile, TileType);
                TriggerAfter();
            }
        }
    }
}

/*
 * Drives event resolution for a game phase. Pending events sit in one linked list used as both a
 * stack and a queue: StackEvent puts an event at the front so it settles next, and EnQueueEvent
 * puts it at the back. Run clears every piece's Acted flag, then alternates Settle, which drains
 * the list, with FindNextEvent, which lets the next unacted living piece act and so feeds in new
 * events. When no such piece is left, FindNextEvent throws AllPieceActed, which Run catches to
 * finish; Game_Over passes through to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordaria.Core;
using System;
namespace Dordaria._GridEvent
{
    /// <summary>
    /// 管理GridEvent,负责GridEvent的触发
    /// </summary>
    public class GridEventManager : MonoBehaviour
    {
        /// <summary>
        /// 队列
        /// </summary>
        System.Collections.Generic.LinkedList<GridEvent> l = new System.Collections.Generic.LinkedList<GridEvent>();

        /// <summary>
        /// 事件结算时会自动将event添加到栈顶
        /// </summary>
        /// <param name="e"></param>
        public void StackEvent(GridEvent e)
        {
            // Front insertion means the newest stacked event settles before anything already
            // pending, last in, first out.
            l.AddFirst(e);
        }
        /// <summary>
        /// 结算时会自动添加到队列末尾
        /// </summary>
        /// <param name="e"></param>
        public void EnQueueEvent(GridEvent e)
        {
            l.AddLast(e);
        }
        /// <summary>
        /// 重复  检查然后  执行 直到棋盘所有棋子行动完毕
        /// </summary>
        public void Run(GamePhase phase)
        {
            this.phase = phase;
            ResetPiece();
            try
            {
                // The loop has no normal exit; it ends only through an exception, and
                // AllPieceActed is the expected one.
                while (true)
                {
                    Settle();
                    FindNextEvent();

                }
            }
            catch (AllPieceActed)
            {
                //finish  
            }
            catch (Game_Over) { throw; }
        }

        public GamePhase Phase
        {
            get
            {
                return phase;
            }
        }

        public static GridEventManager instance = new GridEventManager();

        public void Settle()
        {
            while (l.Count>0)
            {
                // The event is removed before it executes, so any events it stacks or enqueues
                // land in the list and are settled by this same loop. For example, a reaction
                // stacked by the event runs next, ahead of older pending events.
                var e = l.First.Value;
                l.RemoveFirst();
                try
                {
                    print(e);
                    e.Excute();
                }catch(System.Exception err)
                {
                    //已知异常  游戏结束
                    if (err is Game_Over)
                        throw;
                    // Any error other than Game_Over is printed, and settling continues with the
                    // next event.
                    CustomPrint.Q.print("###########执行事件出现了错误############");
                    CustomPrint.Q.print(e);
                    CustomPrint.Q.print(err);
                }
            }
        }
        /// <summary>
        /// 所有棋子行动 false
        /// </summary>
        public void ResetPiece()
        {
            Core._Tile.Tile theTile;
            // This local l shadows the event-list field and holds the grid's 2D tile array.
            var l = Grid.Current.Tilelist;

            var xlen = l.GetLength(0);
            var ylen = l.GetLength(1);
            for (int i = 0; i < xlen; ++i)
            {
                for (int j = 0; j < ylen; ++j)
                {
                    theTile = l[i, j];
                    if (theTile.Piece != null)
                        theTile.Piece.Acted = false;
                }
            }
        }

        public enum GamePhase
        {
            Start,
            End,
            Put,
            Battle
        }

        GamePhase phase;

        class AllPieceActed:Exception{
            public AllPieceActed():base(){}
        }

        public void FindNextEvent()
        {

            var s = Grid.Current.All_Pieces_Sorted_By_Order;

            // Pieces are tried in the grid's order, and acted pieces and pieces at or below zero
            // HP are skipped. Only one piece acts per call, so its events settle before the next
            // piece is chosen.
            foreach(var x in s)
            {
                if (x.Acted == true)
                    continue;
                else if (x.Current_HP > 0)
                {
                    x.Act();
                    return;
                }
            }
            throw new AllPieceActed();
        }

        /// <summary>
        /// 中断
        /// </summary>
        public void Interrupt()
        {
            // Drops every pending event; an event that is already executing still finishes.
            l.Clear();
        }
        
    }
}

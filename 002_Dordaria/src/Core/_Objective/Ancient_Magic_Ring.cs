/*
 * A map objective with four fixed capture points, checked after every battle phase end. Each time
 * it records which side occupies each point and counts down from 3. On the countdown turn it
 * lights the point images, and if side 0 or side 1 holds all four points it summons a skeletal
 * dragon for that side at (3,3). Init registers it with the battle-phase-end event and OnDestroy
 * unregisters it.
 */
using System.Collections;
using System.Collections.Generic;
using CustomPrint;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Core._Objective {
    public class Ancient_Magic_Ring : Grid_Objective {

        public override string SourceName { get { return "远古魔法阵"; } }

        private void OnDestroy () {
            Q.print("destroy mofazhen", Q.PrintType.ERROR);
            // Unregisters so the event singleton stops calling a destroyed listener.
            DisRegister();
        }

        /// <summary>
        /// The point at each index matches the image at the same index in objective_Image, which
        /// TurnOnOnePart relies on.
        /// </summary>
        [SerializeField] List<IntPair> objective_Point = new List<IntPair>() { new IntPair(3, 5), new IntPair(3, 1), new IntPair(1, 3), new IntPair(5, 3) };
        /// <summary>
        /// Last occupant side per point, with -1 meaning empty.
        /// </summary>
        Dictionary<IntPair, int> Objective_Dict = new Dictionary<IntPair, int>() {
            {new IntPair(3,5),-1 },
            {new IntPair(3,1),-1 },
            {new IntPair(1,3),-1 },
            {new IntPair(5,3),-1 }};

        [SerializeField] List<Image> objective_Image;

        /// <summary>
        /// Battle phase ends left until the capture check: from 3 it passes 2 and then 1, which dim
        /// the images, then 0, which lights them and runs the check.
        /// </summary>
        int fonctionnal = 3;

        public override void BeforeEvent (GridEvent e) {

        }

        public override void Register () {
            GridEvent_After_Battle_Phase_End.instance.RegisterAfter(this);
        }

        public override void DisRegister () {
            GridEvent_After_Battle_Phase_End.instance.DisregisterAfter(this);
        }

        public override void AfterEvent (GridEvent e) {
            if (e is GridEvent_After_Battle_Phase_End) {
                List<int> answer = new List<int>();
                for (int i = 0; i < objective_Point.Count; i++) {
                    // An empty cell comes back as null and is recorded as -1.
                    Piece p = Grid.Current[objective_Point[i]];
                    IntPair c = objective_Point[i];

                    if (p != null) {
                        Q.print("玩家" + p.Side + "的随从" + p.Piecename + "(" + p.X + "," + p.Y + ") 占领了目标地点" + c);
                        Objective_Dict[c] = p.Side;
                        answer.Add(p.Side);
                    } else {
                        Q.print("目标地点 " + c + " 无人占领");
                        Objective_Dict[c] = -1;
                        answer.Add(-1);
                    }
                }

                // The count after decrement is passed, so images light up on the countdown turn
                // and are dimmed on the others.
                Performance.Adds(TurnOnOnePart(fonctionnal - 1, answer));

                // Prefix decrement, so the check runs on the third phase end after each reset.
                if (--fonctionnal == 0) {
                    // A dragon is summoned at (3,3) only when one side holds all four points on
                    // the countdown turn; either way the counter then goes back to 3.
                    if (answer.TrueForAll(x => x == 0)) {
                        Q.print("玩家0占领所有点", Q.PrintType.ERROR);
                        // The spawn is queued and settled at once, so the dragon is on the grid
                        // before this handler returns.
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid() { ThePiece = Piece.Create_Piece("skeletal_dragon", 0, source: this), BattleCry = 0, Side = 0, Coordinates = new IntPair(3, 3), source = this });
                        GridEventManager.instance.Settle();
                        fonctionnal = 3;
                        // Passing 3 takes the dimming branch, so the images fade back to grey
                        // after a summon.
                        Performance.Adds(TurnOnOnePart(fonctionnal, answer));
                    } else if (answer.TrueForAll(x => x == 1)) {
                        Q.print("玩家1占领所有点", Q.PrintType.ERROR);
                        GridEventManager.instance.EnQueueEvent(new GridEvent_Piece_Enter_Grid() { ThePiece = Piece.Create_Piece("skeletal_dragon", 1, source: this), BattleCry = 0, Side = 1, Coordinates = new IntPair(3, 3), source = this });
                        GridEventManager.instance.Settle();
                        fonctionnal = 3;
                        Performance.Adds(TurnOnOnePart(fonctionnal, answer));
                    }
                    // Also resets when neither side held every point.
                    fonctionnal = 3;
                }


            }
        }

        public override void Init () {
            Q.print("初始化地图机制 远古召唤", Q.PrintType.ERROR);
            // Putting this first among its siblings draws it behind them.
            transform.SetAsFirstSibling();
            transform.localPosition = Vector3.zero;
            Register();
            foreach (var i in objective_Image) {
                // The same dim grey that TurnOnOnePart uses on turns other than the countdown
                // turn.
                i.color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
            }
        }



        public void UpdateEffect () {

        }

        /// <summary>
        /// On the countdown turn (0), held points go full white and empty ones go 70% white; on any
        /// other count every image dims. After the one-second fades it clears
        /// Performance.Performing.
        /// </summary>
        IEnumerator TurnOnOnePart (int fonctionnal, List<int> option) {
            for (int i = 0; i < option.Count; i++) {
                if (fonctionnal == 0) {
                    if (option[i] != -1) {
                        objective_Image[i].DOColor(Color.white, 1);
                    } else {
                        objective_Image[i].DOColor(new Color(1, 1, 1, 0.7f), 1);
                    }
                } else {
                    objective_Image[i].DOColor(new Color(0.6f, 0.6f, 0.6f, 0.4f), 1);
                }
            }
            yield return new WaitForSeconds(1);
            Performance.Performing = false;
        }

        private void Start () {

        }

        private void Update () {

        }
    }

    /// <summary>
    /// Base for grid objectives: every event hook is a no-op unless overridden, and only Init must
    /// be implemented.
    /// </summary>
    public abstract class Grid_Objective : MonoBehaviour, _GridEvent.IGridEventListener, _GridEvent.IPieceSource, _GridEvent.IGridEventSource {
        public virtual string SourceName { get { return string.Empty; } }

        public virtual void Register () {
        }

        public virtual void DisRegister () {
        }

        public virtual void BeforeEvent (GridEvent e) {
        }

        public virtual void AfterEvent (GridEvent e) {
        }

        public abstract void Init ();
    }

}

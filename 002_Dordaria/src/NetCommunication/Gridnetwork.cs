using System;
using System.Collections;
using Dordaria.Core;
using Dordaria._GridEvent;
using Dordaria._Selector;
using UnityEngine;

namespace Dordaria.NetCommunication
{
    /// <summary>
    /// The Grid's link to its match. The Grid asks it for the decks and the map and hands it each
    /// request of the two sides. Once a request is settled (at once against the computer, in the
    /// relay's order over the network) the Grid's own local method of the same name carries it out,
    /// and the events that method queued are settled.
    /// </summary>
    public abstract class Gridnetwork : MonoBehaviour
    {
        public Grid g;
        /// <summary>
        /// Maps screen positions onto the board for the selector.
        /// </summary>
        public Camera Cam;
        /// <summary>
        /// The camera rig that effects shake.
        /// </summary>
        public Transform cams;

        /// <summary>
        /// Loads both decks into the Grid; n is the player's selected deck.
        /// </summary>
        public abstract IEnumerator Askdeck(int n);

        public abstract void AskMap(Action<string> callback);

        public void PutPiece(int x, int y, int n, int side, ISelectableGridObject target = null)
        {
            Request("PUT " + x + " " + y + " " + n + " " + side + " " + Pos(target));
        }

        public void CastSpellOnTarget(int n, ISelectableGridObject target, int side, int x, int y)
        {
            Request("SPELL " + n + " " + Pos(target) + " " + side + " " + x + " " + y);
        }

        public void SkillOnTarget(int skill, ISelectableGridObject target, int side, Action<GridEvent_Use_Skill> callback)
        {
            Request("SKILL " + skill + " " + Pos(target) + " " + side, callback);
        }

        /// <summary>
        /// nbturn is the turn being ended, so a second request for a turn already over is dropped.
        /// </summary>
        public void Endturn(int nextside, int nbturn)
        {
            Request("ENDTURN " + nextside + " " + nbturn);
        }

        public void DrawCardManually(int side)
        {
            Request("DRAW " + side);
        }

        public void Surrender(int side)
        {
            Request("SURRENDER " + side);
        }

        /// <summary>
        /// The turn ran out of time: it ends as if its side had ended it.
        /// </summary>
        public void CheckTimeOut(int nextside, int nbturn)
        {
            Request("ENDTURN " + nextside + " " + nbturn);
        }

        /// <summary>
        /// Reports the result (the statistics go to the server) and shows it.
        /// </summary>
        public virtual void Finishgame(bool win)
        {
            AssetBundleLoader.Current.StartCoroutine(GlobalConstants.DataBase.UpdateStatistic(s => CustomPrint.Q.print(s, CustomPrint.Q.PrintType.Net)));
            g.ShowFinishGameResult(win, NextScene);
        }

        /// <summary>
        /// Where the win screen leads.
        /// </summary>
        protected virtual string NextScene => "mainscene";

        /// <summary>
        /// Settles a request: a line of its name and numbers, a target written as its board
        /// coordinate (-1 -1 for none). Only a request carried out on this machine can keep its
        /// callback.
        /// </summary>
        protected abstract void Request(string request, Action<GridEvent_Use_Skill> callback = null);

        /// <summary>
        /// Carries out a settled request on the Grid and settles the events it queued.
        /// </summary>
        protected void CarryOut(string request, Action<GridEvent_Use_Skill> callback = null)
        {
            string[] w = request.Split(' ');
            int A(int i) => int.Parse(w[i]);
            ISelectableGridObject At(int i) => g.Intpair_to_object(new IntPair(A(i), A(i + 1)));
            switch (w[0])
            {
                case "PUT":
                    g.PutPiece(A(1), A(2), A(3), A(4), At(5));
                    break;
                case "SPELL":
                    g.SpellOnTarget(A(1), At(2), A(4), A(5), A(6));
                    break;
                case "SKILL":
                    g.SkillOnTarget(A(1), At(2), A(4), callback);
                    break;
                case "ENDTURN":
                    if (A(2) != g.Nbturn)
                    {
                        return;
                    }
                    g.EndTurn(A(1));
                    break;
                case "DRAW":
                    g.DrawCardManually(A(1));
                    break;
                case "SURRENDER":
                    g.Surrender(A(1));
                    break;
            }
            GridEventManager.instance.Settle();
        }

        private string Pos(ISelectableGridObject target)
        {
            IntPair p = g.Object_to_Intpair(target);
            return p.x + " " + p.y;
        }
    }
}

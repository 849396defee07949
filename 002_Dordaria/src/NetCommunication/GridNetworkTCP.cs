using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Other;
using Dordaria.Struct;
using Dordaria._GridEvent;
using UnityEngine;

namespace Dordaria.NetCommunication
{
    /// <summary>
    /// A battle against another player through the battle relay. Each side's requests go to the
    /// relay, which numbers them and sends them to both clients, and each client carries them out
    /// in that order, so the two boards stay the same.
    /// Relay lines: "START side map" opens the match; "REQ seq side text" is a line of either side;
    /// "LEFT side" says that side went away. The texts: "DECK seed hero card..." once a side, then
    /// the requests of Gridnetwork.
    /// </summary>
    public class GridNetworkTCP : Gridnetwork
    {
        public TcpNetWorkCustom Tcp;

        private string map;
        private bool started;
        private bool finished;
        private readonly Dictionary<int, GameDeckInfo> decks = new Dictionary<int, GameDeckInfo>();
        private readonly Dictionary<int, int> seeds = new Dictionary<int, int>();
        private readonly Queue<string> waiting = new Queue<string>();

        public void Receive(string line)
        {
            string[] w = line.Split(new[] { ' ' }, 4);
            switch (w[0])
            {
                case "START":
                    map = w[2];
                    g.Side = int.Parse(w[1]);
                    gameObject.SetActive(true);
                    StartCoroutine(Match());
                    break;
                case "REQ":
                    if (w[3].StartsWith("DECK "))
                    {
                        string[] d = w[3].Split(' ');
                        seeds[int.Parse(w[2])] = int.Parse(d[1]);
                        decks[int.Parse(w[2])] = new GameDeckInfo { pk_hero = d[2], deck_name = "tcp", CardKey = new List<string>(d).GetRange(3, d.Length - 3), pk_deck = -1 };
                    }
                    else if (started)
                    {
                        CarryOut(w[3]);
                    }
                    else
                    {
                        waiting.Enqueue(w[3]);
                    }
                    break;
                case "LEFT":
                    // A side that goes away during the game gives up.
                    if (started && !finished)
                    {
                        g.Surrender(int.Parse(w[1]));
                    }
                    break;
            }
        }

        /// <summary>
        /// The steps of LocalBattleSceneInitialiser, then the requests that came in meanwhile.
        /// </summary>
        private IEnumerator Match()
        {
            yield return StartCoroutine(g.InitGrid());
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(g.StartAskDeck());
            yield return new WaitForEndOfFrame();
            g.Startgame(new Grid.Game_Setting { Limited_Time = true });
            started = true;
            while (waiting.Count > 0)
            {
                CarryOut(waiting.Dequeue());
            }
        }

        /// <summary>
        /// Reads the player's decks and sends the selected one with a seed; both clients shuffle,
        /// seed the random numbers with both seeds and load side 0's deck first, so a shuffle
        /// draws the same numbers on each.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = true;
            yield return StartCoroutine(GlobalConstants.DataBase.StartGetAllDeck((d, e) => { }));
            GameDeckInfo deck = GlobalConstants.PlayerDecks[n];
            Tcp.Send("DECK " + (int)(UnityEngine.Random.value * 1000000) + " " + deck.pk_hero + " " + string.Join(" ", deck.CardKey));
            yield return new WaitUntil(() => decks.Count == 2);
            Rand.Current.Fill(seeds[0] ^ seeds[1]);
            for (int side = 0; side < 2; side++)
            {
                yield return StartCoroutine(side == g.Side ? g.SetMyDeck(decks[side]) : g.SetMyEnemy(decks[side]));
            }
        }

        public override void AskMap(Action<string> callback)
        {
            callback(map);
        }

        protected override void Request(string request, Action<GridEvent_Use_Skill> callback = null)
        {
            Tcp.Send(request);
        }

        public override void Finishgame(bool win)
        {
            finished = true;
            MainSceneObjectActiver.UnlockObject = MainSceneObjectActiver.MainSceneUnlockInfo.Tcp;
            base.Finishgame(win);
        }
    }
}

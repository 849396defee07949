/*
 * Runs a story match opponent. Askdeck and SetAIDeck load fixed 30-card decks for the player and
 * the AI, PreSetGrid applies difficulty and opening rules, Thinking plays the AI's turns, and
 * Talking runs the Fungus dialogue and guided helper text. Thinking and Talking run side by side
 * and share the followingtuto flag. While the flag is true, Thinking replays a scripted opening
 * counted by actioncpt; once either coroutine clears it, Thinking switches to scored, randomized
 * piece placement. DisplayOneParagraph is started without being awaited, so helper text plays
 * while Talking keeps polling board and turn state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Core._Skill;
using static Dordaria.Core.Grid;
using Dordaria.Other;
using Dordaria.Struct;
using Fungus;
using UnityEngine;
using Print = CustomPrint.Q;

namespace Dordaria.AI
{
    public class AIStory_0_1 : AIplayer
    {
        /// <summary>
        /// Counts the scripted turns Thinking has taken; it is post-incremented in the switch, so
        /// the turns pick case 0, then 1, then 2.
        /// </summary>
        int actioncpt;
        /// <summary>
        /// True while the AI follows the scripted opening; it is cleared by Thinking's third
        /// scripted turn or by the end of Talking, whichever comes first.
        /// </summary>
        bool followingtuto = true;

        /// <summary>
        /// Indexed by StartTutorial; an n outside the list throws.
        /// </summary>
        [SerializeField] List<TutorialManager> tutos;


        /// <summary>
        /// Parent whose child, found by paragraph name in DisplayOneParagraph, holds that
        /// paragraph's GameSceneSelfDestroyObject steps.
        /// </summary>
        [SerializeField] Transform helper;

        [SerializeField] Transform dialogue;


        /// <summary>
        /// Ignores n and hands the player a fixed list of 30 names (12, 7 and 11 on the three
        /// lines) after clearing GlobalConstants.shuffle. Talking later checks for a soldier at
        /// [3,3] and a lancer at [4,4], which are the first two names here.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;

            List<string> deckset = new List<string> {
                "soldier","lancer","archer","lycan_assaulter","shielder","mage","archer","archer","archer","soldier","soldier","lycan_assaulter",
                "lycan_assaulter","mage","mage","shielder","shielder","sneaker","sneaker",
                "thundercontroller","thundercontroller","dribbler","dribbler","light_lancer","light_lancer","merchants","priest","timber_great_bear","timber_great_bear","long_archer"};
            GameDeckInfo info = new GameDeckInfo { pk_hero = "Gurland", deck_name = "h002", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 };
            yield return StartCoroutine(Current.SetMyDeck(info));
        }

        /// <summary>
        /// Builds 3 + 9 × 3 = 30 cards for the AI (10 soldiers, 9 lancers and 11 archers) and
        /// passes them as card ids to SetMyEnemy.
        /// </summary>
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string> { "soldier", "archer", "archer" };
            for (int i = 0; i < 9; i++)
            {
                deckset.Add("soldier");
                deckset.Add("lancer");
                deckset.Add("archer");
            }
            yield return StartCoroutine(Current.SetMyEnemy(new GameDeckInfo { pk_hero = "Somebody", deck_name = "Story1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));
        }


        /// <summary>
        /// Loops forever, one pass per AI turn. Each pass waits for AllowToPlay and pauses one
        /// second. It then either plays the next scripted move, or places pieces until mana or hand
        /// runs out, a roll ends the turn, or no tile is left.
        /// </summary>
        protected override IEnumerator Thinking()
        {
            while (true)
            {
                Print.print("[AI]等待中", Print.PrintType.Alrera);
                yield return new WaitUntil(() => AllowToPlay);
                yield return new WaitForSeconds(1);
                Print.print("[AI]开始行动", Print.PrintType.Alrera);
                if (followingtuto)
                {
                    Print.print("[AI]教程中，按照事先设定的进行行动", Print.PrintType.Alrera);
                    // Cases 0 and 1 place from hand slot 0 and then reach AI_Endturn below. Case 2
                    // ends the script, shuffles both decks and ends the turn through Gnl.Endturn;
                    // its continue keeps AI_Endturn from also being called on that pass.
                    switch (actioncpt++)
                    {
                        case 0:

                            AI_PutPiece(4, 3, 0);
                            break;
                        case 1:
                            AI_PutPiece(2, 5, 0);
                            break;
                        case 2:
                            followingtuto = false;
                            Print.print("[AI]教程结束", Print.PrintType.Warning);
                            g.Deck.Shuffle();
                            g.Edeck.Shuffle();
                            Gnl.Endturn(0, g.Nbturn);
                            continue;
                    }
                }
                if (!followingtuto)
                {
                    // Each pass places one piece. Side 1's mana below 1 or an empty hand stops the
                    // loop, and both are read again after every placement.
                    while (true)
                    {
                        Print.print("[AI]水晶数量:" + Current.Count_Mana(1), Print.PrintType.Alrera);
                        if (Current.Count_Mana(1) < 1) break;
                        Print.print("[AI]手牌数量:" + MyHand.Current_Number, Print.PrintType.Alrera);
                        if (MyHand.Current_Number <= 0) break;

                        Print.print("[AI]出牌", Print.PrintType.Alrera);

                        // Picks the hand slot at random; for example, Next() returning 17 with 4
                        // cards in hand gives slot 1.
                        int idx = Rand.Current.Next() % MyHand.Current_Number;
                        Piece p = MyHand.Get_Card(idx, true) as Piece;
                        // Combines the AnalyseCoverRange matrix for this piece's attack type,
                        // scaled by 1.1, with the AnalyseRisk matrix, scaled by 0.9, through
                        // AnalyseMatrix's operators.
                        AnalyseMatrix resultmat = AnalyseCoverRange(p.Attack_Type) * 1.1f - AnalyseRisk(false) * 0.9f;
                        List<IntPair> results;
                        // Two rolls choose the plan. Below Random_Chance and then below
                        // Mistake_Chance takes FindMin's tiles; below Random_Chance alone takes
                        // every available tile; otherwise FindMax's tiles are used. The second
                        // roll only splits the turns that passed the first.
                        if (Rand.Current.Next99() < Random_Chance)
                        {
                            if (Rand.Current.Next99() < Mistake_Chance)
                            {
                                results = resultmat.FindMin();
                                Print.print("[AI]决定放水，优秀的放水方案数量:" + results.Count, Print.PrintType.Alrera);
                            }
                            else
                            {
                                results = AllAvailble();
                                Print.print("[AI]决定乱打，可以选择的位置数量:" + results.Count, Print.PrintType.Alrera);
                            }
                        }
                        else
                        {
                            results = resultmat.FindMax();
                        }
                        // FilterUnAvailble works on the list in place, so the count read next
                        // reflects its result.
                        FilterUnAvailble(results);
                        Print.print("[AI]优秀的方案数量:" + results.Count, Print.PrintType.Alrera);

                        // If nothing survives the filter, falls back to AllAvailble; an empty
                        // fallback ends the turn.
                        if (results.Count == 0)
                        {
                            Print.print("[AI]" + (results.Count != 0 ? "放水" : "没有优秀方案") + "，随机出牌:", Print.PrintType.Alrera);
                            results = AllAvailble();
                            if (results.Count == 0) break;
                        }


                        // Range(0, 100) yields 0 to 99, reduced modulo the tile count; for
                        // example, 47 with 3 tiles picks index 2. This roll uses
                        // UnityEngine.Random, while the other rolls use Rand.Current.
                        int n = UnityEngine.Random.Range(0, 100) % results.Count;
                        AI_PutPiece(results[n].x, results[n].y, idx);

                        // Waits for AllowToPlay before mana and hand are read again; a Next99 roll
                        // below Skip_Chance then ends the turn even if cards remain.
                        yield return new WaitUntil(() => AllowToPlay);
                        if (Rand.Current.Next99() < Skip_Chance) break;
                    }
                }
                Print.print("[AI]结束回合", Print.PrintType.Alrera);
                AI_Endturn();
                Print.print("[AI]行动完毕", Print.PrintType.Alrera);
            }
        }

        /// <summary>
        /// Clears Performance.Performing, then starts the First_skill paragraph without waiting for
        /// it; this coroutine itself ends after one frame.
        /// </summary>
        IEnumerator FirstSkill()
        {
            Animation.UIAnimation.Performance.Performing = false;
            StartCoroutine(DisplayOneParagraph("First_skill"));
            yield return null;
        }

        /// <summary>
        /// Waits for g.Tutotialing to clear, runs Fungus Block1 with SkipTutorial copied in, and
        /// waits for g.Fungusing to clear. Unless skipping, it walks a chain of helper paragraphs
        /// gated on turn number, hand size or the piece on a given tile.
        /// </summary>
        protected override IEnumerator Talking()
        {
            yield return new WaitUntil(() => !g.Tutotialing);

            var flowchart = FindObjectOfType<Flowchart>();
            flowchart.SetBooleanVariable("SkipTutorial", GlobalConstants.PlayerSetting.SkipTutorial);
            flowchart.ExecuteBlock("Block1");
            g.StartFungus();
            yield return new WaitUntil(() => !g.Fungusing);

            if (!GlobalConstants.PlayerSetting.SkipTutorial)
            {
                StartCoroutine(DisplayOneParagraph("Helper1"));
                // Moves on once the hand size is no longer 1 or Nbturn passes 2, whichever happens
                // first.
                yield return new WaitUntil(() => (g.Hand.Current_Number != 1 || g.Nbturn > 2));

                bool completed = false;
                // The tile is read only once, at this moment; if it holds no soldier, the whole
                // chain is skipped and completed stays false, leading to QuitHelper.
                if (g.Tilelist[3, 3].Piece != null && g.Tilelist[3, 3].Piece.Piecename == "soldier")
                {
                    StartCoroutine(DisplayOneParagraph("Helper1.1"));
                    yield return new WaitUntil(() => g.Nbturn > 2);
                    StartCoroutine(DisplayOneParagraph("Helper2"));
                    yield return new WaitUntil(() => g.Nbturn > 4);

                    if (g.Tilelist[4, 4].Piece != null && g.Tilelist[4, 4].Piece.Piecename == "lancer")
                    {
                        StartCoroutine(DisplayOneParagraph("Helper3"));
                        // Also waits for the animation queue to empty and for g.Side to be the
                        // acting side before Helper3.1.
                        yield return new WaitUntil(() => g.Nbturn > 4 && Animation.UIAnimation.Performance.NothingIntheQueue && g.Current_acting_side == g.Side);

                        StartCoroutine(DisplayOneParagraph("Helper3.1"));
                        yield return new WaitUntil(() => g.Nbturn > 4 && Animation.UIAnimation.Performance.NothingIntheQueue && g.Hand.Current_Number == 2);

                        StartCoroutine(DisplayOneParagraph("Helper3.2"));
                        yield return new WaitUntil(() => g.Nbturn > 6);

                        StartCoroutine(DisplayOneParagraph("Helper3+"));
                        Print.print("done", Print.PrintType.Cyan);
                        completed = true;
                    }
                }

                if (!completed)
                {
                    StartCoroutine(DisplayOneParagraph("QuitHelper"));
                    Print.print("CancelTutorial", Print.PrintType.Warning);
                }
            }

            // Runs whether the chain completed, was cancelled or was skipped, so Thinking drops
            // the script even if its case 2 has not run. Only the player's deck is shuffled here,
            // whereas case 2 shuffles both decks.
            followingtuto = false;
            g.Deck.Shuffle();
        }

        /// <summary>
        /// Waits while AllowToTalk is true, sets talking, then runs every
        /// GameSceneSelfDestroyObject under helper's child named name, inactive ones included,
        /// spaced by Delay. The realtime waits ignore time scale; three steps take 0.2 + 3 × 2.5 =
        /// 7.7 seconds. An unknown name makes helper.Find return null, and the loop throws.
        /// </summary>
        IEnumerator DisplayOneParagraph(string name, float firstStartDelay = 0.2f, float Delay = 2.5f)
        {
            yield return new WaitWhile(() => AllowToTalk);

            Print.print("开始" + name, Print.PrintType.Warning);
            talking = true;
            yield return new WaitForSecondsRealtime(firstStartDelay);

            foreach (GameSceneSelfDestroyObject _d in helper.Find(name).GetComponentsInChildren<GameSceneSelfDestroyObject>(true))
            {
                _d.Run(Delay);
                yield return new WaitForSecondsRealtime(Delay);
            }

            talking = false;

            Print.print("结束" + name, Print.PrintType.Warning);

        }

        /// <summary>
        /// Activates the chosen tutorial object, then calls g.StartTutorial; Talking's first wait
        /// is on g.Tutotialing clearing.
        /// </summary>
        public void StartTutorial(int n)
        {
            tutos[n].gameObject.SetActive(true);
            g.StartTutorial();
        }


        /// <summary>
        /// Labels both players, tunes the AI hero by difficulty, and returns classic scoring with
        /// initial crystal generation 1 and initial draws 0 for both M and E. Easy and Lunatic
        /// expect the AI hero to have a Draw_Card skill: List.Find returns null otherwise, and
        /// setting Cost throws.
        /// </summary>
        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = GlobalConstants.PlayerInfo.name;
            g.Ui.enemyid.text = "SomeBody";
            switch (Current_AI_Level)
            {
                case Difficulty.Easy:
                    // Easy passes 0 and 25 to MoinsHp and raises Draw_Card's cost to 3, while
                    // Lunatic drops that cost to 0; Normal and Hard leave the hero unchanged.
                    AIHero.MoinsHp(0, 25);
                    AIHero.Skills.Skills.Find((sk) => sk is Draw_Card).Cost = 3;
                    break;
                case Difficulty.Normal:
                    break;
                case Difficulty.Hard:
                    break;
                case Difficulty.Lunatic:
                    AIHero.Skills.Skills.Find((sk) => sk is Draw_Card).Cost = 0;
                    break;
            }
            Game_Setting _out;
            _out = new Game_Setting(Score_Rule.Classic);
            _out.Cristal_Initial_Generation_M = 1;
            _out.Cristal_Initial_Generation_E = 1;

            _out.Draw_Number_Initial_M = 0;
            _out.Draw_Number_Initial_E = 0;

            return _out;
        }


    }
}

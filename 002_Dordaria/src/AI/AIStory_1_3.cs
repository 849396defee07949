/*
 * Runs a scripted story opponent that wins by lasting a set number of turns. Each time it may act,
 * Thinking first compares Grid.Current.Nbturn with turn_to_win; once the limit is reached it
 * queues the Winning dialogue and finishes the game. Otherwise it walks a goto-based state machine
 * through Start, Skill, DrawCard, PlayCard, UsePioneer and End: it tries the hero's Pioneer skill,
 * plays affordable cards or draws, then ends the turn. PreSetGrid places four weakened soldiers
 * and sets turn_to_win by difficulty, and Thinking later reads that value. SetAIDeck builds the
 * fixed enemy deck.
 */
namespace Dordaria.AI
{
    using Core;
    using Core._Ability;
    using Core._Skill;
    using Animation.UIAnimation;
    using Struct;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using Random = UnityEngine.Random;
    

    public class AIStory_1_3 : AIplayer
    {
        /// <summary>
        /// Only read in the Start state: while it is null, control skips straight to the Pioneer
        /// check instead of the Skill state.
        /// </summary>
        Piece Linked_Piece;
        /// <summary>
        /// Parent of the dialogue objects that FirstSkill plays after the first Pioneer use;
        /// inactive children are included.
        /// </summary>
        [SerializeField] Transform dialogue;
        [SerializeField] Transform windialogue;
        /// <summary>
        /// Cleared inside the first skill callback, so FirstSkill is queued at most once per
        /// instance.
        /// </summary>
        bool firstskill = true;
        /// <summary>
        /// Holds 99 until PreSetGrid sets it by difficulty; if Current_AI_Level matches no case, 99
        /// stays and the win check fires only at turn 99.
        /// </summary>
        int turn_to_win = 99;
        /// <summary>
        /// Sets the global shuffle flag first, then waits for SetMyDeck to load the player's deck
        /// at index n.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = true;
            yield return StartCoroutine(Grid.Current.SetMyDeck(GlobalConstants.PlayerDecks[n]));
        }
        protected override IEnumerator SetAIDeck()
        {
           // Three starting cards plus three per loop pass give 3 + 9 × 3 = 30 cards: 10 soldiers,
           // 9 lancers and 11 archers.
           List<string> deckset = new List<string>()
           {
               "soldier",
               "archer",
               "archer",
           };
            for (int i = 0; i < 9; i++)
            {
                deckset.Add("soldier");
                deckset.Add("lancer");
                deckset.Add("archer");
            }
            // The card names are converted to card ids before the deck info is passed to
            // SetMyEnemy.
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo
            {
                pk_hero = "Alicia",
                deck_name = "Story1_3",
                CardKey = GlobalConstants.CardNameListToCardIdList(deckset),
                pk_deck = -1
            }));
        }
        protected override IEnumerator Thinking()
        {
            while (true)
            {
                CustomPrint.Q.print("[AI]等待中", CustomPrint.Q.PrintType.Warning);
                // Waits until the base class allows this AI to act, then pauses one second before
                // deciding anything.
                yield return new WaitUntil(() => AllowToPlay);
                yield return new WaitForSeconds(1.0f);
                CustomPrint.Q.print("[AI]当前回合:" + Grid.Current.Nbturn + "距离胜利还剩" + (turn_to_win - Grid.Current.Nbturn), CustomPrint.Q.PrintType.Warning);
                // The win check runs before any move. With Easy's turn_to_win of 12, reaching
                // Nbturn 12 queues Winning, calls FinishGame(true) and ends this coroutine, so the
                // AI never acts again.
                if (Grid.Current.Nbturn >= turn_to_win)
                {
                    Animation.UIAnimation.Performance.Adds(Winning());
                    Grid.Current.FinishGame(true);
                    yield break;
                }
                CustomPrint.Q.print("[AI]开始行动", CustomPrint.Q.PrintType.Warning);
            Start:
                if (Linked_Piece == null || Linked_Piece.SelectEnemys(Attacktypes.square, false, true).Count == 0)
                {
                }
                else
                {
                    goto Skill;
                }
                var Pioneer = Gnl.g.Ehero.Skills.Skills.Find(sk => sk is Core._Skill.Pioneer);
                CustomPrint.Q.print("[AI]水晶数量:" + Grid.Current.Count_Mana(1), CustomPrint.Q.PrintType.Warning);
                // Pioneer must exist on the enemy hero, cost no more than player 1's mana, and
                // report Available_to_use.
                if (Pioneer != null && Grid.Current.Count_Mana(1) >= Pioneer.Cost && Pioneer.Available_to_use)
                {
                    CustomPrint.Q.print("[AI]技能可用:" + Pioneer.Available_to_use, CustomPrint.Q.PrintType.Warning);
                    goto UsePioneer;
                }
                goto End;
            Skill:
                CustomPrint.Q.print("[AI]手牌数量:" + MyHand.Current_Number, CustomPrint.Q.PrintType.Warning);
                // An empty hand leads to DrawCard. Otherwise at least one card must cost no more
                // than current mana, or else the turn ends.
                if (MyHand.Current_Number > 0)
                {
                }
                else
                {
                    goto DrawCard;
                }
                CustomPrint.Q.print("[AI]水晶数量:" + Grid.Current.Count_Mana(1), CustomPrint.Q.PrintType.Warning);
                CustomPrint.Q.print("[AI]存在可用卡牌:" + (MyHand[x => x.Cost <= Grid.Current.Count_Mana(1)].Count > 0), CustomPrint.Q.PrintType.Warning);
                if (MyHand[x => x.Cost <= Grid.Current.Count_Mana(1)].Count > 0)
                {
                    goto PlayCard;
                }
                goto End;
            DrawCard:
                CustomPrint.Q.print("[AI]水晶数量是否足够抽牌:" + (Grid.Current.Count_Mana(1) >= Grid.Current.Game_setting.Draw_Card_Cost_E), CustomPrint.Q.PrintType.Warning);
                // Drawing needs mana of at least Draw_Card_Cost_E. After the draw the loop waits
                // and goes back to Start, so every check reruns with the reduced mana.
                if (Grid.Current.Count_Mana(1) >= Grid.Current.Game_setting.Draw_Card_Cost_E)
                {
                }
                else
                {
                    goto End;
                }
                CustomPrint.Q.print("[AI]抽取手牌:", CustomPrint.Q.PrintType.Warning);
                AI_DrawCard();
                yield return new WaitUntil(() => AllowToPlay);
                goto Start;
            PlayCard:
                CustomPrint.Q.print("[AI]出牌", CustomPrint.Q.PrintType.Warning);
                // The hand index is random among affordable cards; the same idx is passed to AI_PutPiece.
                int idx = RandomAffordableCardIndex();
                Piece p = MyHand.Get_Card(idx, true) as Piece;
                AnalyseMatrix resultmat;
                // Weights depend on HP. Example with cover 4 and risk 2: at full HP 4×1.1 − 2×0.9
                // = 2.6, but when damaged 4×1.5 − 2×0.5 = 5, so risk matters less once hurt.
                if (AIHero.Current_HP >= AIHero.Current_Max_Hp)
                {
                    resultmat = AnalyseCoverRange(p.Attack_Type) * 1.1f - AnalyseRisk(false) * 0.9f;
                }
                else 
                {
                    resultmat = AnalyseCoverRange(p.Attack_Type) * 1.5f - AnalyseRisk(false) * 0.5f;
                }
                List<IntPair> results;
                // A roll under Random_Chance makes a weak move. A second roll under Mistake_Chance
                // picks the lowest-scoring cells; otherwise any available cell is allowed. Without
                // the first roll, the highest-scoring cells are used.
                if (Rand.Current.Next99() < Random_Chance)
                {
                    if (Rand.Current.Next99() < Mistake_Chance)
                    {
                        results = resultmat.FindMin();
                        CustomPrint.Q.print("[AI]决定放水，优秀的放水方案数量:" + results.Count, CustomPrint.Q.PrintType.Warning);
                    }
                    else
                    {
                        results = AllAvailble();
                        CustomPrint.Q.print("[AI]决定乱打，可以选择的位置数量:" + results.Count, CustomPrint.Q.PrintType.Warning);
                    }
                }
                else
                {
                    results = resultmat.FindMax();
                }
                // Filtering may leave nothing, in which case all available cells are the fallback;
                // with none of those either, the turn ends.
                FilterUnAvailble(results);
                CustomPrint.Q.print("[AI]优秀的方案数量:" + results.Count, CustomPrint.Q.PrintType.Warning);
                if (results.Count == 0)
                {
                    CustomPrint.Q.print("[AI]" + ((results.Count == 0) ? "没有优秀方案" : "放水") + "，随机出牌:", CustomPrint.Q.PrintType.Warning);
                    results = AllAvailble();
                    if (results.Count == 0)
                    {
                        goto End;
                    }
                }
                // Random.Range(0, 100) yields 0–99, and the modulo turns that into a valid index;
                // a roll of 47 with 3 cells picks index 2.
                int n = UnityEngine.Random.Range(0, 100) % results.Count;
                AI_PutPiece(results[n].x, results[n].y, idx);
                yield return new WaitUntil(() => AllowToPlay);
                // After each placement, a roll under Skip_Chance ends the turn early; otherwise
                // the loop restarts at Start.
                if (Rand.Current.Next99() < Skip_Chance)
                {
                    goto End;
                }
                goto Start;
            UsePioneer:
                resultmat = AnalyseCoverRange(Attacktypes.square) * 1.1f + AnalyseRisk(false);
                results = resultmat.FindMax();
                FilterUnAvailble(results);
                if (results.Count == 0)
                {
                    results = AllAvailble();
                    if (results.Count == 0)
                    {
                        goto End;
                    }
                }
                n = UnityEngine.Random.Range(0, 100) % results.Count;
                // The callback queues FirstSkill only on its first call, guarded by firstskill.
                Ai_Use_Skill(Pioneer.SkillToInt, results[n].x, results[n].y, e =>
                {
                    if (firstskill)
                    {
                        firstskill = false;
                        Animation.UIAnimation.Performance.Adds(FirstSkill());
                    }
                });
                yield return new WaitUntil(() => AllowToPlay);
                // Control returns to Skill rather than Start, so after the skill the AI goes
                // straight to playing or drawing cards.
                goto Skill;
            End:
                CustomPrint.Q.print("[AI]结束回合", CustomPrint.Q.PrintType.Warning);
                // After ending the turn, the while loop waits on AllowToPlay for the next turn.
                AI_Endturn();
                CustomPrint.Q.print("[AI]行动完毕", CustomPrint.Q.PrintType.Warning);
            }
        }
        IEnumerator FirstSkill()
        {
            // Performing is cleared before the dialogue plays here, whereas Winning clears it only
            // after its dialogue.
            Animation.UIAnimation.Performance.Performing = false;
            // Each child, inactive ones included, runs for 2.5 s, and the next one starts only
            // after a 2.5 s real-time wait that ignores time scale.
            foreach(var child in dialogue.GetComponentsInChildren<GameSceneSelfDestroyObject>(true))
            {
                child.Run(2.5f);
                yield return new WaitForSecondsRealtime(2.5f);
            }
        }
        IEnumerator Winning()
        {
            foreach (var child in windialogue.GetComponentsInChildren<GameSceneSelfDestroyObject>(true))
            {
                child.Run(2.5f);
                yield return new WaitForSecondsRealtime(2.5f);
            }
            Animation.UIAnimation.Performance.Performing = false;
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
            // Sets both name labels, then places four soldiers for player 1 at (5,5), (1,1), (1,5)
            // and (5,1); each gets Buff_AttackDOWN with 1 when placed.
            Gnl.g.Ui.playerid.text = GlobalConstants.PlayerInfo.name;
            Gnl.g.Ui.enemyid.text = "Alicia";
            Preput(5, 5, -1, "soldier", player: 1,onPut:p=>p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(1, 1, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(1, 5, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(5, 1, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            // Easy gives 12 turns to survive and the other three listed levels give 20. Every case
            // makes the same PlusHp(0, 49) call on the AI hero.
            switch (Current_AI_Level)
            {
                case Difficulty.Easy:
                    turn_to_win = 12;
                    AIHero.PlusHp(0, 49);
                    break;
                case Difficulty.Normal:
                    turn_to_win = 20;
                    AIHero.PlusHp(0, 49);
                    break;
                case Difficulty.Hard:
                    turn_to_win = 20;
                    AIHero.PlusHp(0, 49);
                    break;
                case Difficulty.Lunatic:
                    turn_to_win = 20;
                    AIHero.PlusHp(0, 49);
                    break;
            }
            // Uses the Boss score rule and returns the setting to the caller.
            return new Grid.Game_Setting(rule: Grid.Score_Rule.Boss);
        }
    }
}

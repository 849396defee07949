/*
 * Drives a scripted story opponent whose goal is to survive until turn_to_win. Thinking loops once
 * per allowed action window: it ends the game with a win once Nbturn reaches that limit, and
 * otherwise steps through goto labels to use the Pioneer skill, draw, place cards on weighted
 * target cells and end the turn. PreSetGrid runs first and shares state with Thinking through
 * turn_to_win; it also puts four debuffed soldiers on the board and raises the starting crystal
 * cap. FirstSkill and Winning play dialogue objects through the performance queue.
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
    

    public class AIStory_1_4 : AIplayer
    {
        /// <summary>
        /// Read only at Start: a null value sends control past the Skill state to the Pioneer
        /// check.
        /// </summary>
        Piece Linked_Piece;
        [SerializeField] Transform dialogue;
        /// <summary>
        /// Holds the dialogue objects that Winning plays once the survival goal is met.
        /// </summary>
        [SerializeField] Transform windialogue;
        /// <summary>
        /// Guards FirstSkill so the skill callback queues it only once.
        /// </summary>
        bool firstskill = true;
        /// <summary>
        /// Replaced in PreSetGrid; a Current_AI_Level outside the switch leaves 99 as the winning
        /// turn.
        /// </summary>
        int turn_to_win = 99;
        /// <summary>
        /// Turns on the global shuffle flag, then waits until SetMyDeck has loaded the player's
        /// deck number n.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = true;
            yield return StartCoroutine(Grid.Current.SetMyDeck(GlobalConstants.PlayerDecks[n]));
        }
        protected override IEnumerator SetAIDeck()
        {
           // Starts with three cards and the loop adds three per pass, giving 30 in all: 10
           // soldiers, 9 lancers, 11 archers.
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
            // Card names become card ids before the enemy deck info is handed to SetMyEnemy.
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
                // Nothing happens until AllowToPlay is true; a further one-second wait follows.
                yield return new WaitUntil(() => AllowToPlay);
                yield return new WaitForSeconds(1.0f);
                CustomPrint.Q.print("[AI]当前回合:" + Grid.Current.Nbturn + "距离胜利还剩" + (turn_to_win - Grid.Current.Nbturn), CustomPrint.Q.PrintType.Warning);
                // Checked before acting each time. With turn_to_win 20, at Nbturn 20 the Winning
                // dialogue is queued, FinishGame(true) is called and yield break stops this loop
                // permanently.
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
                // All three must hold: the enemy hero has Pioneer, player 1's mana covers its
                // Cost, and Available_to_use is true.
                if (Pioneer != null && Grid.Current.Count_Mana(1) >= Pioneer.Cost && Pioneer.Available_to_use)
                {
                    CustomPrint.Q.print("[AI]技能可用:" + Pioneer.Available_to_use, CustomPrint.Q.PrintType.Warning);
                    goto UsePioneer;
                }
                goto End;
            Skill:
                CustomPrint.Q.print("[AI]手牌数量:" + MyHand.Current_Number, CustomPrint.Q.PrintType.Warning);
                // With no cards, go draw; with cards, play only if one costs no more than current
                // mana, else end the turn.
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
                // Needs mana of at least Draw_Card_Cost_E. After drawing, control goes back to
                // Start, so the skill and card checks repeat with the new mana.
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
                // A random affordable hand slot is chosen. The same idx is later handed to AI_PutPiece.
                int idx = RandomAffordableCardIndex();
                Piece p = MyHand.Get_Card(idx, true) as Piece;
                AnalyseMatrix resultmat;
                // At full HP the score is cover×1.1 − risk×0.9, otherwise cover×1.5 − risk×0.5.
                // Cover 2 and risk 4 gives −1.4 at full HP but 1.0 when hurt.
                if (AIHero.Current_HP >= AIHero.Current_Max_Hp)
                {
                    resultmat = AnalyseCoverRange(p.Attack_Type) * 1.1f - AnalyseRisk(false) * 0.9f;
                }
                else 
                {
                    resultmat = AnalyseCoverRange(p.Attack_Type) * 1.5f - AnalyseRisk(false) * 0.5f;
                }
                List<IntPair> results;
                // Under Random_Chance the AI plays badly on purpose: under Mistake_Chance it takes
                // the minimum cells, otherwise any legal cell. Otherwise it takes the maximum
                // cells.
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
                // Unavailable cells are removed. An empty result falls back to AllAvailble, and if
                // that is empty too the turn ends.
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
                // A 0–99 roll modulo the count always lands inside the list; with 4 cells, a roll
                // of 99 gives index 3.
                int n = UnityEngine.Random.Range(0, 100) % results.Count;
                AI_PutPiece(results[n].x, results[n].y, idx);
                yield return new WaitUntil(() => AllowToPlay);
                // A roll under Skip_Chance stops further play this turn; otherwise the loop
                // restarts at Start for another action.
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
                // The callback queues FirstSkill on its first call only.
                Ai_Use_Skill(Pioneer.SkillToInt, results[n].x, results[n].y, e =>
                {
                    if (firstskill)
                    {
                        firstskill = false;
                        Animation.UIAnimation.Performance.Adds(FirstSkill());
                    }
                });
                yield return new WaitUntil(() => AllowToPlay);
                // Jumps to Skill, not Start, so Pioneer is not rechecked before cards are played.
                goto Skill;
            End:
                CustomPrint.Q.print("[AI]结束回合", CustomPrint.Q.PrintType.Warning);
                // The turn ends here; the outer loop then waits again on AllowToPlay.
                AI_Endturn();
                CustomPrint.Q.print("[AI]行动完毕", CustomPrint.Q.PrintType.Warning);
            }
        }
        IEnumerator FirstSkill()
        {
            // Performing is reset before this dialogue starts; Winning resets it only after
            // finishing.
            Animation.UIAnimation.Performance.Performing = false;
            // Inactive children are included; each runs for 2.5 s with a real-time 2.5 s gap
            // before the next one.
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
            // Sets player and enemy names, then places four player-1 soldiers at (5,5), (1,1),
            // (1,5) and (5,1), each given Buff_AttackDOWN with 1 on placement.
            Gnl.g.Ui.playerid.text = GlobalConstants.PlayerInfo.name;
            Gnl.g.Ui.enemyid.text = "Alicia";
            Preput(5, 5, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(1, 1, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(1, 5, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            Preput(5, 1, -1, "soldier", player: 1, onPut: p => p.Abilitylist.Add<Buff_AttackDOWN>(1));
            // Only Easy shortens the goal, to 12 turns; the other levels use 20. The same
            // PlusHp(0, 49) call runs in every case.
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
            var result = new Grid.Game_Setting(rule: Grid.Score_Rule.Boss);
            // Raises Cristal_Initial_Max_M to 8 on the Boss-rule setting before it is returned.
            result.Cristal_Initial_Max_M = 8;
            return result;
        }
    }
}

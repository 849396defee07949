/*
 * Scripts the opponent for a story stage with a fixed deck, an "enforcer" boss piece at (3,3)
 * adjusted by difficulty, and an intro dialogue. Thinking runs forever with one outer pass per AI
 * turn, and every action in a turn is followed by waiting until AllowToPlay is true again. Within
 * a turn the AI may cast Earth_Quake, draw when its hand is empty, or place a random affordable
 * card on a scored cell, and it ends the turn once it breaks out. The skill callback queues
 * FirstSkill through Performance only on the first cast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using UnityEngine;
using CustomPrint;
using Dordaria.Core._Ability;
using Dordaria.Core._Skill;
using Dordaria.Struct;
using UnityEngine.Events;

using Grid = Dordaria.Core.Grid;
using Fungus;

namespace Dordaria.AI
{
    public class AIStory_1_1 : AIplayer
    {
	    /// <summary>
	    /// Activated by Talking after the Fungus dialogue finishes and before the tutorial starts.
	    /// </summary>
	    public GameObject tuto;
	    /// <summary>
	    /// Its children carrying GameSceneSelfDestroyObject, including inactive ones, are run one
	    /// after another by FirstSkill.
	    /// </summary>
	    [SerializeField] private Transform dialogue;

	    public override IEnumerator Askdeck(int n)
	    {
		    // Sets the global shuffle flag before loading the chosen player deck n.
		    GlobalConstants.shuffle = true;
		    yield return StartCoroutine(Grid.Current.SetMyDeck(GlobalConstants.PlayerDecks[n]));
	    }

	    protected override IEnumerator SetAIDeck()
	    {
			// Gives 3 + 9 × 3 = 30 cards: 10 soldiers, 9 lancers and 11 archers.
			List<string> deckset = new List<string>{ "soldier", "archer" ,"archer"};
			for (int i = 0; i < 9; i++)
			{
				deckset.Add("soldier");
				deckset.Add("lancer");
				deckset.Add("archer");
			}
			yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo
			{
				pk_hero = "enforcer",
				deck_name = "Story1_1",
				CardKey = GlobalConstants.CardNameListToCardIdList(deckset),
				pk_deck = -1
			}));
	    }

	    protected override IEnumerator Thinking()
	    {
	        // Captured by the skill callback, so the FirstSkill performance is queued once per run
	        // of Thinking.
	        bool firstskill = true;
		    while (true)
			{
				Q.print("[AI]等待中",Q.PrintType.Good);
				yield return new WaitUntil(() => AllowToPlay);
				yield return new WaitForSeconds(1);
				
				Q.print("[AI]开始行动",Q.PrintType.Good);
				while (true)
				{
					Q.print("[AI]手牌数量:" + MyHand.Current_Number, Q.PrintType.Good);
					
					// Earth_Quake is tried only with 4 or fewer cards in hand, enough side-1 mana
					// for its cost, at least 5 pieces not on side 1, the skill available, and a
					// Next99 roll under 70.
					if (MyHand.Current_Number <= 4)
					{
						var earthquake = AIHero.Skills.Skills.Find(sk => sk is Earth_Quake);
						Q.print("[AI]难度:"+Current_AI_Level,Q.PrintType.Good);
						Q.print("[AI]水晶数量:"+Grid.Current.Count_Mana(1),Q.PrintType.Good);
						Q.print("[AI]敌方随从数量:"+Grid.Current[x => x.Side!=1].Count,Q.PrintType.Good);
						if (earthquake != null &&
						    Grid.Current.Count_Mana(1) >= earthquake.Cost &&
						    Grid.Current[x=>x.Side!=1].Count >= 5 &&
						    earthquake.Available_to_use &&
						    Rand.Current.Next99()<70)
						{
							Q.print("[AI]技能可用:"+earthquake.Available_to_use,Q.PrintType.Good);
							// The skill is looked up again on Gnl.g.Ehero and aimed at (3,3), the
							// cell where PreSetGrid places the boss.
							earthquake = Gnl.g.Ehero.Skills.Skills.Find(sk => sk is Earth_Quake);
							if (earthquake != null)
							{
								Q.print("[AI]使用技能:"+earthquake.Name_Depend_On_Language,Q.PrintType.Good);
								Ai_Use_Skill(earthquake.SkillToInt, 3, 3, GridEvent_Use_Skill=>
								{
									 if (firstskill)
									 {
										 firstskill = false;
										 Performance.Adds(FirstSkill());
									 }
								});
							}
							// Restarts the inner loop so hand and mana are read afresh, and the
							// skill branch can fire again while its conditions still hold.
							yield return new WaitUntil(() => AllowToPlay);
							continue;
						}
					}
					Q.print("[AI]水晶数量:"+Grid.Current.Count_Mana(1),Q.PrintType.Good);
					Q.print("[AI]存在可用卡牌:"+((MyHand[x => x.Cost <= Grid.Current.Count_Mana(1)].Count > 0)),Q.PrintType.Good);
					// Ends the turn when the hand holds cards but none is affordable; an empty
					// hand falls through to the draw branch below.
					if (MyHand.Current_Number > 0 && MyHand[x => x.Cost<=Grid.Current.Count_Mana(1)].Count == 0)
					{
						break;
					}
					Q.print("[AI]手牌数量:" + MyHand.Current_Number, Q.PrintType.Good);
					// With an empty hand the AI draws if mana covers Draw_Card_Cost_E, and may
					// then end the turn on a Skip_Chance roll; otherwise the turn ends.
					if (MyHand.Current_Number <= 0){
						Q.print("[AI]水晶数量是否足够抽牌:" + (Grid.Current.Count_Mana(1)>=Grid.Current.Game_setting.Draw_Card_Cost_E), Q.PrintType.Good);
						if (Grid.Current.Count_Mana(1) >= Grid.Current.Game_setting.Draw_Card_Cost_E)
						{
							Q.print("[AI]抽取手牌:",Q.PrintType.Good);
							AI_DrawCard();
							yield return new WaitUntil(() => AllowToPlay);
							if (Rand.Current.Next99() < (AIplayer.Skip_Chance))
							{
								break;
							}
							continue;
						}
						else
						{
							break;
						}
					}
					//出牌
					Q.print("[AI]出牌",Q.PrintType.Good);
					// Precondition: the hand holds an affordable card here, or the modulo divides by zero.
					int idx = RandomAffordableCardIndex();
					Piece p = MyHand.Get_Card(idx, true) as Piece; 
					// Scores cells by the card's attack coverage weighted 1.1 minus risk weighted
					// 0.9, so higher cells are better.
					AnalyseMatrix resultmat = AnalyseCoverRange(p.Attack_Type) * 1.1f - AnalyseRisk() * 0.9f;
					List<IntPair> results;
					// A Random_Chance roll departs from the best cells; inside it a Mistake_Chance
					// roll takes the lowest-scoring cells, otherwise any available cell.
					if (Rand.Current.Next99() < (AIplayer.Random_Chance))
					{
						if (Rand.Current.Next99() < AIplayer.Mistake_Chance)
						{
							results = resultmat.FindMin();
							Q.print("[AI]决定放水，优秀的放水方案数量:" + results.Count, Q.PrintType.Good);
						}
						else
						{
							results = AllAvailble();
							Q.print("[AI]决定乱打，可以选择的位置数量:" + results.Count, Q.PrintType.Good);
						}
					}
					else
					{
						results = resultmat.FindMax();
					}

					// Unusable cells are removed, and an empty result falls back to all available
					// cells, ending the turn if none exist.
					FilterUnAvailble(results);
					
					Q.print("[AI]优秀的方案数量:" + results.Count, Q.PrintType.Good);
					if (results.Count == 0)
					{
						Q.print("[AI]" + (results.Count != 0 ? "放水" : "没有优秀方案") + "，随机出牌:",
							Q.PrintType.Good);
						results = AllAvailble();
						if (results.Count == 0)
						{
							break;
						}
					}
					// Picks one candidate: with 3 candidates and n = 47, 47 % 3 gives index 2.
					int n = UnityEngine.Random.Range(0, 100);
					n %= results.Count;
					AI_PutPiece(results[n].x, results[n].y, idx);
					yield return new WaitUntil(() => AllowToPlay);
				}
				Q.print("[AI]结束回合",Q.PrintType.Good);
				// Reached by a break: unaffordable hand, too little mana to draw, a skip roll, or
				// no free cell.
				AI_Endturn();
				Q.print("[AI]行动完毕",Q.PrintType.Good);
			}
	    }

	    protected override IEnumerator Talking()
	    {
		    // Waits for any running tutorial, copies the player's SkipTutorial setting into the
		    // flowchart, and runs "Block1" before the tutorial proper.
		    yield return new WaitUntil(() => !Gnl.g.Tutotialing);
		    var flowchart = FindObjectOfType<Flowchart>();
		    flowchart.SetBooleanVariable("SkipTutorial", GlobalConstants.PlayerSetting.SkipTutorial);
		    
		    flowchart.ExecuteBlock("Block1");
			Gnl.g.StartFungus();
			yield return new WaitUntil(() => !Gnl.g.Fungusing);
			tuto.SetActive(true);
			Gnl.g.StartTutorial();
			yield return new WaitUntil(() => !Gnl.g.Tutotialing);
			Q.print("done",Q.PrintType.Good);
		}

	    IEnumerator FirstSkill()
	    {
		    // Clears Performance.Performing, then starts each dialogue effect with 2.5 seconds and
		    // waits 2.5 seconds of real time between them, so time scale does not stretch the
		    // sequence.
		    Performance.Performing = false;
		    var effects = dialogue.GetComponentsInChildren<GameSceneSelfDestroyObject>(true);
		    foreach (var e in effects)
		    {
			    e.Run(2.5f);
			    yield return new WaitForSecondsRealtime(2.5f);
		    }
	    }

	    protected override Grid.Game_Setting PreSetGrid()
	    {
			(Gnl.g.Ui.playerid as TMPro.TMP_Text).text = GlobalConstants.PlayerInfo.name;
			(Gnl.g.Ui.enemyid as TMPro.TMP_Text).text = "enforcer";
			
		    // Places the "enforcer" boss at (3,3) with Elite and Player_Piece abilities.
		    Preput(3, 3, -1, "enforcer", 1, -1, -1,0, p => {
			    p.Abilitylist.Add<Elite>();
			    p.Abilitylist.Add<Player_Piece>();
		    });

		    // Easy lowers the hero by 25 HP and raises Earth_Quake's cost by 1. Lunatic does the
		    // reverse and adds soldiers at (2,3) and (4,3) beside the boss. Normal and Hard keep
		    // the defaults.
		    switch (Current_AI_Level)
		    {
			    case Difficulty.Easy:
				    AIHero.PlusHp(0, -25);
				    AIHero.Skills.Skills.Find(sk => sk is Earth_Quake).Cost += 1;
				    break;
			    case Difficulty.Normal:
				    break;
			    case Difficulty.Hard:
				    break;
			    case Difficulty.Lunatic:
				    AIHero.PlusHp(0, 25);
				    AIHero.Skills.Skills.Find(sk => sk is Earth_Quake).Cost -= 1;
					Preput(2,3,-1, "soldier", 1, -1, -1,0);
					Preput(4,3,-1, "soldier", 1, -1, -1,0);
				    break;
		    }
		    return new Grid.Game_Setting(Grid.Score_Rule.Boss);
	    }
    }
}

/*
 * Scripts the opponent for a second story stage, whose boss is a "merchants" piece at (3,3) given
 * an Escape ability with a difficulty-dependent turn count. The class registers itself as an
 * after-event listener in PreSetGrid and unregisters in OnDestroy. AfterEvent queues a dialogue
 * sequence the first time the boss's Escape succeeds. Thinking follows the same turn pattern as
 * the first stage, but it biases placements toward cells around the boss. It also rolls
 * Skip_Chance after every placement.
 */
using System.Collections;
using Dordaria._GridEvent;
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using UnityEngine;
using CustomPrint;
using Dordaria.Core._Ability;
using Dordaria.Struct;

namespace Dordaria.AI
{
    public class AIStory_1_2 : AIplayer,IGridEventListener
    {
	    [SerializeField] private Transform dialogue;
	    public override IEnumerator Askdeck(int n)
	    {
		    GlobalConstants.shuffle = true;
		    yield return StartCoroutine(Grid.Current.SetMyDeck(GlobalConstants.PlayerDecks[n]));
	    }

	    protected override IEnumerator SetAIDeck()
	    {
			// Gives 2 + 7 × 4 = 30 cards: 8 soldiers, 8 archers, 7 lancers and 7 priests.
			var deckset = new System.Collections.Generic.List<string>{ "soldier", "archer"};
			for (int i = 0; i < 7; i++)
			{
				deckset.Add("soldier");
				deckset.Add("lancer");
				deckset.Add("archer");
				deckset.Add("priest");
			}
			yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo
			{
				pk_hero = "Isumi",
				deck_name = "Story1_2",
				CardKey = GlobalConstants.CardNameListToCardIdList(deckset),
				pk_deck = -1
			}));
	    }


		/// <summary>
		/// Assigned in the callback passed to Preput; Thinking reads its X and Y, and AfterEvent
		/// compares ability owners against it.
		/// </summary>
		private Piece Boss;
		protected override IEnumerator Thinking()
		{
			while (true)
			{
				Q.print("[AI]等待中",Q.PrintType.Good);
				yield return new WaitUntil(() => AllowToPlay);
				yield return new WaitForSeconds(1);
				
				Q.print("[AI]开始行动",Q.PrintType.Good);
				while (true)
				{
					Q.print("[AI]手牌数量:" + MyHand.Current_Number, Q.PrintType.Good);
					// Drawing is checked before affordability here, and no skip roll follows a
					// draw.
					if (MyHand.Current_Number <= 0){
						Q.print("[AI]水晶数量是否足够抽牌:" + (Grid.Current.Count_Mana(1)>=Grid.Current.Game_setting.Draw_Card_Cost_E), Q.PrintType.Good);
						if (Grid.Current.Count_Mana(1) >= Grid.Current.Game_setting.Draw_Card_Cost_E)
						{
							Q.print("[AI]抽取手牌:",Q.PrintType.Good);
							AI_DrawCard();
							yield return new WaitUntil(() => AllowToPlay);
							continue;
						}
						else
						{
							break;
						}
					}
					
					Q.print("[AI]水晶数量:"+Grid.Current.Count_Mana(1),Q.PrintType.Good);
					Q.print("[AI]存在可用卡牌:"+((MyHand[x => x.Cost <= Grid.Current.Count_Mana(1)].Count > 0)),Q.PrintType.Good);
					if (MyHand[x => x.Cost<=Grid.Current.Count_Mana(1)].Count == 0)
					{
						break;
					}
					// The hand holds an affordable card here, so the modulo is defined.
					int idx = RandomAffordableCardIndex();
					Piece p = MyHand.Get_Card(idx, true) as Piece; 
					// A 7 by 7 bonus matrix holding 1 on each cell of the square range around the
					// boss, so any returned coordinate must fall within 0 to 6.
					float[,] ajust=new float[7,7];
					foreach (var sq in Piece.Calculateattackrange(Attacktypes.square, Boss.X, Boss.Y))
					{
						foreach (var intPair in sq)
						{
							ajust[intPair.x,intPair.y] = 1;
						}
					}
					// A cell scoring 0.5 from coverage minus risk becomes 1.5 when it lies in the
					// boss's square range.
					AnalyseMatrix resultmat = AnalyseCoverRange(p.Attack_Type) * 1.1f - AnalyseRisk() * 0.9f+new AnalyseMatrix(ajust);
					System.Collections.Generic.List<IntPair> results;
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
					int n = UnityEngine.Random.Range(0, 100);
					n %= results.Count;
					AI_PutPiece(results[n].x, results[n].y, idx);
					yield return new WaitUntil(() => AllowToPlay);
					// Each placement carries a Skip_Chance roll that can end the turn early.
					if (Rand.Current.Next99() < (AIplayer.Skip_Chance))
					{
						break;
					}
				}
				Q.print("[AI]结束回合",Q.PrintType.Good);
				AI_Endturn();
				Q.print("[AI]行动完毕",Q.PrintType.Good);
			}
	    }
		
	    private void OnDestroy()
	    {
		    // Pairs with the RegisterAfter call in PreSetGrid.
		    GridEvent_Apply_Ability.instance.DisregisterAfter(this);
	    }


	    /// <summary>
	    /// Keeps the dialogue sequence to a single play per instance.
	    /// </summary>
	    private bool firstskill = true;
	    public override void BeforeEvent(GridEvent e)
	    {
		    
	    }

	    public override void AfterEvent(GridEvent e)
	    {
		    if (e is GridEvent_Apply_Ability ab)
		    {
			    // Only a successful Escape owned by Boss triggers the sequence, and only the first
			    // time.
			    if (ab.TheAbility is Escape && ab.successful && ab.TheAbility.Me == Boss&&firstskill)
			    {
				    firstskill = false;
				    Performance.Adds(FirstSkill());
			    }
		    }
	    }
	    IEnumerator FirstSkill()
	    {
		    // Runs the dialogue effects one after another at 2.5-second real-time intervals, as in
		    // the first stage.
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
			(Gnl.g.Ui.enemyid as TMPro.TMP_Text).text = "merchants";

		    // Sets Escape's turn count: 15 on Easy and Normal, 10 on Hard, 1 on Lunatic. Easy also
		    // removes 25 hero HP, and Lunatic adds soldiers at (4,3) and (2,2).
		    int? escape_turn = null;
			switch (Current_AI_Level)
		    {
			    case Difficulty.Easy:
				    AIHero.MoinsHp(0, 25);
				    escape_turn = 15;
				    break;
			    case Difficulty.Normal:
				    escape_turn = 15;
				    break;
			    case Difficulty.Hard:
				    escape_turn = 10;
				    break;
			    case Difficulty.Lunatic:
				    escape_turn = 1;
					Preput(4,3,-1, "soldier", 1, -1, -1,0);
					Preput(2,2,-1, "soldier", 1, -1, -1,0);

				    break;
		    }
			Preput(3, 3, -1, "merchants", 1, -1, -1,0, p => {
				
				p.Abilitylist.Add<Escape>(escape_turn);
				p.Abilitylist.Add<Elite>();
				p.Abilitylist.Add<Player_Piece>();
				Boss = p;
			});
			
			// Registered after the Preput call so that AfterEvent can compare against Boss.
			GridEvent_Apply_Ability.instance.RegisterAfter(this);
		    return new Grid.Game_Setting(Grid.Score_Rule.Boss);
	    }
    }
}

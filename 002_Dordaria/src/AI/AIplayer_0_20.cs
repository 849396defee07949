/*
 * Builds a puzzle level that hands Grid an unshuffled ten-card player deck of nine soldiers
 * followed by a warg, plus an empty enemy deck. The map is fixed to "General". Before the grid is
 * set, PreSetGrid writes the id labels, calls Preput for a skeletal dragon, calls the hero's
 * MoinsHp and returns Puzzle settings with Draw_Number_Initial_M at 1. The game-start registration
 * made there is undone in OnDestroy, and the event itself brings up tutorial text.
 */
using System.Collections;
using System.Collections.Generic;
using Dordaria.Core;
using Dordaria.Struct;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Tutorial;
using Dordaria.Animation;
using Dordaria._GridEvent;

namespace Dordaria.AI
{
    public class AIplayer_0_20: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "warg"};
			GameDeckInfo info = new GameDeckInfo(){pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1};
			yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>(){};
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo(){pk_hero = "puzzleboss", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1}));
        }
        public override void AskMap(System.Action<string> callback)
        {
            callback("General");
        }
        public override void AfterEvent(GridEvent e)
        {
            if(e is GridEvent_Game_Start)
            {
                // Any other event type that reaches AfterEvent is ignored.
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    TutorialHolder.Current.Show(new Multiple_Language_String("玩家技能1").Value);
                }));
            }
        }
        /// <summary>
        /// This passes straight through to AIplayer, so the win scene is the base one.
        /// </summary>
        public override string Winscene { get { return  base.Winscene; } }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 12";
			Preput(3, 3, -1,"skeletal_dragon",1,-1,-1,100);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			// Passes Original_Hp minus 5; an Original_Hp of 20 gives 15.
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-5,0);
            var GS = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            GS.Draw_Number_Initial_M = 1;
            return GS;
        }
        private void OnDestroy()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}

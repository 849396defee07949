/*
 * Configures a puzzle level in which an unshuffled marshal and recruit form the player deck, the
 * enemy deck is empty, and the map is always "General". In PreSetGrid the id labels are written,
 * Preput is called for a shielder and two archers, and the hero's MoinsHp gets Original_Hp minus
 * 2. It then returns Puzzle settings with Draw_Number_Initial_M at 0, after subscribing to the
 * game-start event that raises tutorial text.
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
    public class AIplayer_0_6: AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
			GlobalConstants.shuffle = false;
			List<string> deckset = new List<string>{"marshal", "recruit"};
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
                Animation.UIAnimation.Performance.Adds(this.Tmp(()=>{
                    // The localised string is built inside the delegate, so its Value is read when
                    // the delegate runs and not when it is handed to Adds.
                    TutorialHolder.Current.Show(new Multiple_Language_String("战吼1").Value);
                }));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
			Gnl.g.Ui.playerid.text = "No Hero";
			Gnl.g.Ui.enemyid.text = "0 - 6";
			Preput(3, 2, -1,"shielder",1,-1,-1,100);
			Preput(2, 4, -1,"archer",0,-1,-1,0);
			Preput(4, 4, -1,"archer",0,-1,-1,0);
			GridEvent_Game_Start.instance.RegisterAfter(this);
			Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp-2,0);
            var GS = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            GS.Draw_Number_Initial_M = 0;
            return GS;
        }
        private void OnDestroy()
        {
            // This pairs with the RegisterAfter call in PreSetGrid.
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}

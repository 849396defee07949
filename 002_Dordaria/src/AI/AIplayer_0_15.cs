/*
 * Configures a single scripted puzzle. The player gets nine soldiers and a warg, the enemy a
 * puzzleboss hero with no cards, and the map is General. A skeletal_dragon is pre-placed and
 * Puzzle settings are returned. Registration in PreSetGrid lets AfterEvent see game start, and
 * OnDestroy removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria.Animation;
using Dordaria.Core;
using Dordaria.Struct;
using Dordaria.Tutorial;
using Dordaria._GridEvent;
using Dordaria.Other.Multiple_Language_Support;
using UnityEngine;

namespace Dordaria.AI
{
    public class AIplayer_0_15 : AIplayer
    {
        /// <summary>
        /// Converts the ten fixed card names to ids and yields until SetMyDeck completes.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            // Set to false before the deck is passed on, so SetMyDeck already sees the cleared
            // flag.
            GlobalConstants.shuffle = false;

            var deckset_1 = new List<string>()
            {
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "soldier",
                "warg",
            };
            GameDeckInfo info_1 = new GameDeckInfo
            {
                pk_hero = "nohero",
                deck_name = "puzzle1_1", 
                CardKey = GlobalConstants.CardNameListToCardIdList(deckset_1), 
                pk_deck = 1
            };
            
            yield return StartCoroutine(Grid.Current.SetMyDeck(info_1));
        }

        /// <summary>
        /// An empty name list produces an empty CardKey. The enemy side differs from the player's
        /// by hero key and pk_deck -1.
        /// </summary>
        protected override IEnumerator SetAIDeck()
        {
            var deckset = new List<string>();
            var aiDeck = new GameDeckInfo
            {
                pk_hero = "puzzleboss",
                deck_name = "puzzle1_1", 
                CardKey = GlobalConstants.CardNameListToCardIdList(deckset), 
                pk_deck = -1
            };

            yield return StartCoroutine(Grid.Current.SetMyEnemy(aiDeck));
        }

        public override void AskMap(Action<string> callback)
        {
            callback.Invoke("General");
        }

        public override void AfterEvent(GridEvent e)
        {
            // Other event types are ignored. For game start, the tutorial call goes through Tmp
            // into Performance.Adds.
            if (e is GridEvent_Game_Start)
            {
                Animation.UIAnimation.Performance.Adds(Tmp(() => { TutorialHolder.Current.Show(new Multiple_Language_String("玩家技能1").Value); }));
            }
        }
        
        public override string Winscene
        {
            get
            {
                return base.Winscene;
            }
        }

        protected override Grid.Game_Setting PreSetGrid()
        {
            Gnl.g.Ui.playerid.text = "No Hero";
            Gnl.g.Ui.enemyid.text = "0 - 12";
            Preput(3, 3, -1, "skeletal_dragon", 1, -1, -1, 100);
            // AfterEvent depends on this call; it is not reached for game start otherwise.
            GridEvent_Game_Start.instance.RegisterAfter(this);
            // Passes Original_Hp minus 5; with Original_Hp 20, the call gets 15.
            Gnl.g.Hero.MoinsHp(Gnl.g.Hero.Original_Hp - 5);
            var set = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            set.Draw_Number_Initial_M = 1;
            return set;
        }
        
        /// <summary>
        /// Pairs with the RegisterAfter call in PreSetGrid so callbacks stop once the object is
        /// destroyed.
        /// </summary>
        void OnDestroy()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }

    }

}

/*
 * Sets up a puzzle match in which the player, with no hero, holds lycan_assaulter and recruit, and
 * the enemy gets an empty card list. PreSetGrid places three sentry_doll units and a scholar,
 * registers for the Game_Start event and lowers the hero's HP. It returns puzzle settings with the
 * initial draw number at 0, as in AIplayer_0_10. After the game starts, AfterEvent queues a
 * localized tutorial message, and OnDestroy cancels the registration made during setup.
 */
using Dordaria.Animation.UIAnimation;
using Dordaria.Core;
using Dordaria.Core._Skill;
using static Dordaria.Core.Grid;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Struct;
using Dordaria.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dordaria._GridEvent;

namespace Dordaria.AI
{
    public class AIplayer_0_13 : AIplayer
    {
        public AIplayer_0_13()
        {

        }
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string>() { "lycan_assaulter", "recruit" };
            yield return StartCoroutine(Grid.Current.SetMyDeck(new GameDeckInfo() { pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 }));
        }
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>() {  };
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo() { pk_hero = "puzzleboss", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));
        }
        public override void AskMap(Action<string> callback)
        {
            callback("General");
        }
        public override void AfterEvent(GridEvent e)
        {
            GridEvent_Game_Start gridEvent_Game_Start = e as GridEvent_Game_Start;
            if (gridEvent_Game_Start != null)
            {
                // The message is wrapped by Tmp with 0f and passed to Performance.Adds, rather
                // than TutorialHolder being called directly at the moment the event arrives.
                Animation.UIAnimation.Performance.Adds(Tmp(()=> {
                    TutorialHolder.Current.Show(new Multiple_Language_String("注意战场1", string.Empty, string.Empty, string.Empty).Value);
                }, 0f));
            }
        }

        public override string Winscene
        {
            get
            {
                // The override returns the base class value unchanged.
                return base.Winscene;
            }
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "0 - 12";
            Preput(2, 2, -1, "sentry_doll", 1, -1, -1, 0);
            Preput(4, 2, -1, "sentry_doll", 1, -1, -1, 0);
            Preput(2, 4, -1, "sentry_doll", 1, -1, -1, 0);
            Preput(3, 3, -1, "scholar", 1, -1, -1, 100);
            
            GridEvent_Game_Start.instance.RegisterAfter(this);
            g.Hero.MoinsHp(g.Hero.Original_Hp - 5, 0);
            Game_Setting pre_settings = new Game_Setting(Score_Rule.Puzzle);
            // Only the initial draw number is changed on the settings built from Score_Rule.Puzzle
            // before they are returned.
            pre_settings.Draw_Number_Initial_M = 0;
            return pre_settings;
        }

        void OnDestroy ()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Sets up a fixed puzzle match in which the player gets a two-card deck and no hero, the enemy
 * gets an empty card list, and three units are placed on the grid before play. PreSetGrid
 * registers this player for game-start notifications, lowers the hero's HP, and returns puzzle
 * settings with the initial draw number at 0. Once the Game_Start event fires, AfterEvent queues a
 * localized tutorial message. OnDestroy removes the registration made in PreSetGrid, so the two
 * calls must stay paired.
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
namespace Dordaria.AI
{
    public class AIplayer_0_10 : AIplayer
    {
        public AIplayer_0_10()
        {

        }
        public override IEnumerator Askdeck(int n)
        {
            // The shared shuffle flag is cleared before SetMyDeck runs; because it is global, it
            // stays cleared for any later code that reads it.
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string>() { "fireball", "recruit" };
            yield return StartCoroutine(Grid.Current.SetMyDeck(new GameDeckInfo() { pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 }));
        }
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>() { };
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo() { pk_hero = "puzzleboss", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));
        }
        public override void AskMap(Action<string> callback)
        {
            callback("General");
        }
        public override void AfterEvent(_GridEvent.GridEvent e)
        {
            // The as cast returns null for any event type other than Game_Start, so only the
            // game-start event leads to the tutorial message.
            _GridEvent.GridEvent_Game_Start gridEvent_Game_Start = e as _GridEvent.GridEvent_Game_Start;
            if (gridEvent_Game_Start != null)
            {
                Animation.UIAnimation.Performance.Adds(Tmp(()=> {
                    TutorialHolder.Current.Show(new Multiple_Language_String("法术1", string.Empty, string.Empty, string.Empty).Value);
                }, 0f));
            }
        }
        protected override Grid.Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "0 - 10";
            //士兵
            Preput(3, 2, -1, "soldier", 0, -1, -1, 100);
            Preput(3, 4, -1, "archer", 1, -1, -1, 50);
            //士兵
            Preput(3, 3, -1, "soldier", 1, -1, -1, 50);
            _GridEvent.GridEvent_Game_Start.instance.RegisterAfter(this);
            // The amount passed is Original_Hp minus 5; with an Original_Hp of 30, that is 25.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 5, 0);
            Game_Setting pre_settings = new Game_Setting(Score_Rule.Puzzle);
            pre_settings.Draw_Number_Initial_M = 0;
            return pre_settings;
        }

        void OnDestroy ()
        {
            _GridEvent.GridEvent_Game_Start.instance.DisregisterAfter(this);
        }

    }
}

/*
 * Sets up a puzzle match in which the player, under the hero key Gurland, draws from a fixed
 * ten-card list of nine soldiers and one warg. The enemy gets an empty card list and a single
 * skeletal_dragon placed on the grid. PreSetGrid also registers for the Game_Start event, lowers
 * the hero's HP and returns the puzzle settings unchanged. AfterEvent then queues a localized
 * tutorial message when the game starts, and OnDestroy undoes the registration.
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
    public class AIplayer_0_11 : AIplayer
    {
        public AIplayer_0_11()
        {

        }
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string>() { "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "soldier", "warg" };
            yield return StartCoroutine(Grid.Current.SetMyDeck(new GameDeckInfo() { pk_hero = "Gurland", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 }));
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
        public override void AfterEvent(GridEvent e)
        {
            GridEvent_Game_Start gridEvent_Game_Start = e as GridEvent_Game_Start;
            if (gridEvent_Game_Start != null)
            {
                Animation.UIAnimation.Performance.Adds(Tmp(()=> {
                    TutorialHolder.Current.Show(new Multiple_Language_String("玩家技能1", string.Empty, string.Empty, string.Empty).Value);
                }, 0f));
            }
        }
        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "0 - 11";
            Preput(3, 3, -1, "skeletal_dragon", 1, -1, -1, 100);
            // The registration is made here, during setup, so the listener is in place before the
            // Game_Start event it waits for. OnDestroy removes it again from the shared static
            // instance.
            GridEvent_Game_Start.instance.RegisterAfter(this);
            g.Hero.MoinsHp(g.Hero.Original_Hp - 5, 0);
            // Unlike AIplayer_0_10, this file leaves the initial draw number at its default
            // instead of setting it to 0.
            return new Game_Setting(Score_Rule.Puzzle);
        }

        void OnDestroy ()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }

    }
}

/*
 * Sets up a puzzle match in which both sides get empty card lists, with the player under the hero
 * key Lotiel. PreSetGrid places one elf_wispers and four recruits, lowers the hero's HP, sets the
 * count on the hero's Magichemical skill to 4 and returns the puzzle settings unchanged. It also
 * registers for the Game_Start event, so AfterEvent can queue a localized tutorial message once
 * play begins. OnDestroy removes that registration.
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
    public class AIplayer_0_12 : AIplayer
    {
        public AIplayer_0_12()
        {

        }
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            List<string> deckset = new List<string>() {  };
            yield return StartCoroutine(Grid.Current.SetMyDeck(new GameDeckInfo() { pk_hero = "Lotiel", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 }));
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
                    TutorialHolder.Current.Show(new Multiple_Language_String("共鸣1", string.Empty, string.Empty, string.Empty).Value);
                }, 0f));
            }
        }

        public override string Winscene
        {
            get
            {
                // The override adds nothing; it returns the base class value unchanged.
                return base.Winscene;
            }
        }

        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = "No Hero";
            g.Ui.enemyid.text = "0 - 13";
            // This call passes one argument fewer than the recruit calls below, so Preput must
            // accept that shorter form through an overload or an optional parameter.
            Preput(3, 3, -1, "elf_wispers", 0, -1, -1);
            //新兵
            Preput(2, 2, -1, "recruit", 1, -1, -1, 25);
            Preput(2, 4, -1, "recruit", 1, -1, -1, 25);
            Preput(4, 2, -1, "recruit", 1, -1, -1, 25);
            Preput(4, 4, -1, "recruit", 1, -1, -1, 25);   
            GridEvent_Game_Start.instance.RegisterAfter(this);
            // Here the amount passed is Original_Hp minus 1, for example 29 when Original_Hp is
            // 30. The next line expects the hero's skill list to hold a Magichemical, since it
            // uses the result of the cast directly.
            g.Hero.MoinsHp(g.Hero.Original_Hp - 1, 0);
            (g.Hero.Skills.Skills.Find(s => s is Magichemical) as Magichemical).count = 4;
            return new Game_Setting(Score_Rule.Puzzle);
        }

        void OnDestroy ()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
        }
    }
}

/*
 * Sets up a puzzle match against an AI opponent. The player gets a fixed two-card deck with
 * shuffling turned off, and the enemy hero gets a deck built from an empty card list; the map is
 * always "General". PreSetGrid runs before the match: it fills the two UI labels, registers this
 * object for after-notifications of the game-start and piece-enter events, passes Original_Hp
 * minus one to the enemy hero's MoinsHp, and returns puzzle scoring with no initial draws.
 * AfterEvent then queues tutorial messages, and OnDestroy removes both registrations.
 */
using UnityEngine;
using System.Collections;
using Dordaria.Other.Multiple_Language_Support;
using Dordaria.Core;
using Dordaria.Tutorial;
using Dordaria.Animation.UIAnimation;
using CustomPrint;
using Dordaria._GridEvent;
using Dordaria.Struct;
using System.Collections.Generic;

namespace Dordaria.AI
{
    public class AIplayer_0_1 : AIplayer
    {
        public override IEnumerator Askdeck(int n)
        {
            // Static flag, so it stays false after this method returns unless other code sets it
            // again.
            Dordaria.Core.GlobalConstants.shuffle = false;
            List<string> deckset = new List<string>();

            deckset.Add("soldier");
            deckset.Add("recruit");

            // Card names are turned into ids through GlobalConstants; the player deck uses pk_deck
            // 1 and the enemy deck uses -1.
            GameDeckInfo info = new GameDeckInfo() { pk_hero = "nohero", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = 1 };
            yield return StartCoroutine(Grid.Current.SetMyDeck(info));
        }

        //===========================重载方法==============================
        //设置敌方牌组
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>();

            // The name list is empty, so the enemy's CardKey is whatever the conversion returns
            // for no names.
            yield return StartCoroutine(Grid.Current.SetMyEnemy(new GameDeckInfo() { pk_hero = "puzzleboss", deck_name = "puzzle1_1", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));
        }

        public override void AskMap(System.Action<string> callback)
        {
            callback("General");
        }

        public override void AfterEvent(GridEvent e)
        {
            if (e is GridEvent_Game_Start)
            {
                Dordaria.Animation.UIAnimation.Performance.Adds(Tmp(() =>
                {
                    TutorialHolder.Current.Show(new Multiple_Language_String("召唤随从1").Value);
                }, 0));
            }
            else if (e is GridEvent_Piece_Enter_Grid)
                ((GridEvent_Piece_Enter_Grid)e).Callback += (GridEvent_Piece_Enter_Grid eve) =>
                {
                    Dordaria.Animation.UIAnimation.Performance.Adds(Tmp(() =>
                    {
                        TutorialHolder.Current.Show(new Multiple_Language_String("回合结束1").Value);
                    }, 0.5f));
                };
        }
        //初始棋盘设置
        protected override Grid.Game_Setting PreSetGrid()
        {
            Gnl.g.Ui.playerid.text = "No Hero";
            Gnl.g.Ui.enemyid.text = "0 - 1";
            // Both registrations are undone in OnDestroy; without that the static event instances
            // would keep notifying a destroyed object.
            GridEvent_Game_Start.instance.RegisterAfter(this);
            GridEvent_Piece_Enter_Grid.instance.RegisterAfter(this);
            Gnl.g.Ehero.MoinsHp(Gnl.g.Ehero.Original_Hp -1, 0);

            var setting = new Grid.Game_Setting(Grid.Score_Rule.Puzzle);
            setting.Draw_Number_Initial_M = 0;
            return setting;
        }

        private void OnDestroy()
        {
            GridEvent_Game_Start.instance.DisregisterAfter(this);
            GridEvent_Piece_Enter_Grid.instance.DisregisterAfter(this);
        }
    }
}

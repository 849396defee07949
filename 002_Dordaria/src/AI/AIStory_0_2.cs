/*
 * Sets up a story match where the player brings a saved deck and the AI gets a fixed 30-card deck,
 * under classic scoring. Unlike AIStory_0_1, it has no scripted turns or dialogue: Talking yields
 * one frame and ends, and nothing in this class starts DisplayOneParagraph or StartTutorial.
 */
using System.Collections;
using static Dordaria.Core.Grid;
using Dordaria.Struct;
using Dordaria.Core;
using Dordaria.Other;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Print = CustomPrint.Q;

namespace Dordaria.AI
{
    public class AIStory_0_2 : AIplayer
    {
        [SerializeField] List<TutorialManager> tutos;
        [SerializeField] Transform helper;

        /// <summary>
        /// Loads GlobalConstants.PlayerDecks[n] after clearing the shuffle flag; n must index an
        /// existing saved deck.
        /// </summary>
        public override IEnumerator Askdeck(int n)
        {
            GlobalConstants.shuffle = false;
            yield return StartCoroutine(Current.SetMyDeck(GlobalConstants.PlayerDecks[n]));
        }

        /// <summary>
        /// Same composition as AIStory_0_1: 3 + 9 × 3 = 30 cards, made of 10 soldiers, 9 lancers
        /// and 11 archers.
        /// </summary>
        protected override IEnumerator SetAIDeck()
        {
            List<string> deckset = new List<string>{
            "soldier","archer","archer"};
            for (int i = 0; i < 9; i++)
            {
                deckset.Add("soldier");
                deckset.Add("lancer");
                deckset.Add("archer");
            }
            yield return StartCoroutine(Current.SetMyEnemy(new GameDeckInfo { pk_hero = "Yunis", deck_name = "Story0_2", CardKey = GlobalConstants.CardNameListToCardIdList(deckset), pk_deck = -1 }));
        }

        protected override IEnumerator Talking()
        {

            yield return null;
        }

        /// <summary>
        /// Unlike the AIStory_0_1 version, it neither waits on AllowToTalk nor sets talking. After
        /// the steps, which take about 0.2 + count × 2.5 seconds, it holds until FinishCondition
        /// returns true.
        /// </summary>
        private IEnumerator DisplayOneParagraph(string name, System.Func<bool> FinishCondition, float firstStartDelay = 0.2f, float Delay = 2.5f)
        {
            Print.print("开始" + name, Print.PrintType.Cyan);
            yield return new WaitForSecondsRealtime(firstStartDelay);

            foreach (GameSceneSelfDestroyObject _d in helper.Find(name).GetComponentsInChildren<GameSceneSelfDestroyObject>(true))
            {
                _d.Run(Delay);
                yield return new WaitForSecondsRealtime(Delay);
            }

            Print.print("等待" + name, Print.PrintType.Cyan);
            yield return new WaitUntil(FinishCondition);
            Print.print("结束" + name, Print.PrintType.Cyan);



        }

        public void StartTutorial(int n)
        {
            tutos[n].gameObject.SetActive(true);
            g.StartTutorial();
        }

        /// <summary>
        /// Only labels the players; the Game_Setting keeps its classic defaults.
        /// </summary>
        protected override Game_Setting PreSetGrid()
        {
            g.Ui.playerid.text = GlobalConstants.PlayerInfo.name;
            g.Ui.enemyid.text = "SomeBody";
            return new Game_Setting(Score_Rule.Classic);
        }
    }
}

/*
 * Starts the menu music, loads the four main-menu bundles, and then loads the menu state. That
 * state covers button locks, visible object groups, mail and quests, in that order.
 */
using System.Collections.Generic;
using Dordaria.Audio;
using Dordaria.NetCommunication.Mail;
using Dordaria.NetCommunication.Quest;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other.SceneInitialiser
{
    public class MainSceneInitialiser : MonoBehaviour
    {
        public Button first;
        public MainSceneButtonManager buttonManager;
        public MainSceneObjectActiver objectActiver;
        public MailManager mailManager;
        public QuestManager questManager;
        public Custom_AudioSource Bgm;

        /// <summary>
        /// Bundles that must finish loading before LoadScene runs.
        /// </summary>
        private List<string> bundles = new List<string>
        {
            "_pre", "standard",
            "quest", "mail"
        };
        private void Start()
        {
            Bgm.Play();
            StartCoroutine(AssetBundleLoader.Current.LoadBundles(bundles, () => { LoadScene(); }));
        }

        /// <summary>
        /// Public and parameterless, so it can also be called again directly. Button state runs
        /// before the object groups, and the unlock request inside it finishes later, through its
        /// own callback.
        /// </summary>
        public void LoadScene()
        {
            CustomPrint.Q.print("加载主菜单");
            buttonManager.LoadButtonState();
            objectActiver.LoadObjectState();
            mailManager.CheckMailBox();
            questManager.CheckQuest();
        }
    }
}

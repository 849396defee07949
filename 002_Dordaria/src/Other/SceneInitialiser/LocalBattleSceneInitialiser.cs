/*
 * Prepares a local match against the AI. First it loads a fixed list of asset bundles plus any
 * extras set in the inspector. Then it links the AI player, the local grid network and the music
 * source, seeds the random generator, and initialises the grid. Each step waits for the previous
 * coroutine: grid setup, the deck request, and then the AI preset, which receives the grid's
 * Startgame as its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dordaria.AI;
using Dordaria.Audio;
using Dordaria.Core;
using Dordaria.NetCommunication;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Dordaria.Other.SceneInitialiser
{
    public class LocalBattleSceneInitialiser : MonoBehaviour
    {
        public AIplayer ai;
        public GridnetworkLocal gn;
        /// <summary>
        /// Appended after the fixed bundles in Start and loaded in the same batch.
        /// </summary>
        public List<string> addination_assetbundle_to_load = new List<string>();
        private List<string> bundles = new List<string>
        {
            "_pre", "standard",
            "ability_prefab", "piece_prefab", "spell_prefab", "tile_prefab", "map_prefab", "skill_prefab", "hero_prefab",
            "particle/standard",
            "frame_prefab/2",
            "ui/battle/5",
            "info"
        };

        public AudioSource a;
        public Custom_AudioSource bgm;
        private bool isready;

        private void Start()
        {
            bundles.AddRange(addination_assetbundle_to_load);
            LoadingManager.Loading("进入对战");
            StartCoroutine(AssetBundleLoader.Current.LoadBundles(bundles, () => { StartCoroutine(LoadScene()); }));
        }

        private IEnumerator LoadScene()
        {
            CustomPrint.Q.print("加载单机场景");
            // A null scene name means the reference points to a prefab asset rather than a scene
            // object, so a copy is instantiated; objects already in a scene are used as they are.
            if (ai.gameObject.scene.name == null) ai = Instantiate(ai);

            if (gn.gameObject.scene.name == null) gn = Instantiate(gn);

            if (bgm.gameObject.scene.name == null) bgm = Instantiate(bgm);

            // The cross references are set before gn and ai are activated, so each already holds
            // the other when it becomes active.
            ai.Gnl = gn;
            gn.Ai = ai;
            gn.g.Bgm = bgm;

            // UnityEngine.Random.value lies between 0 and 1, so the seed lies between 0 and
            // 1000000.
            Rand.Current.Fill((int) (UnityEngine.Random.value * 1000000));
            gn.gameObject.SetActive(true);
            yield return StartCoroutine(gn.g.InitGrid());
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(gn.g.StartAskDeck());
            yield return new WaitForEndOfFrame();
            // The AI is activated only after grid setup and the deck request have finished.
            ai.gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(ai.StartPreset(gn.g.Startgame));
            yield break;
        }
    }
}

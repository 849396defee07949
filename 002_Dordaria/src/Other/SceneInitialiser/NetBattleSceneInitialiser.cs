/*
 * Prepares the network battle scene: on start it loads a fixed list of asset bundles plus any
 * added in the inspector, shows a loading message, and lets the bundle loader call
 * communicator.Connect.
 */
using Dordaria.NetCommunication;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
namespace Dordaria.Other.SceneInitialiser
{
    public class NetBattleSceneInitialiser : MonoBehaviour
    {
        public TcpNetWorkCustom communicator;
        public List<string> addination_assetbundle_to_load = new List<string>();
        List<string> bundles = new List<string>()
        {
            "_pre",
            "standard",
            "ability_prefab",
            "piece_prefab",
            "spell_prefab",
            "tile_prefab",
            "map_prefab",
            "skill_prefab",
            "hero_prefab",
            "particle/standard",
            "frame_prefab/2",
            "ui/battle/5",
            "info",


        };
        void Start()
        {


            // Inspector extras are appended after the fixed names, and duplicates are not removed.
            bundles.AddRange(addination_assetbundle_to_load);


            LoadingManager.Loading("进入对战");

            // Connect is passed as the loader's callback rather than called here.
            StartCoroutine(
                AssetBundleLoader.Current.LoadBundles(bundles, communicator.Connect)
                ) ; 



            CustomPrint.Q.print("加载对战场景");
        }
    }
}

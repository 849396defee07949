/*
 * On scene start, loads the listed asset bundles and then calls the deck creator's LoadDeckCreator
 * as the completion callback.
 */
using Dordaria.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Other.SceneInitialiser
{
    public class DeckCreatorSceneInitialiser : MonoBehaviour
    {

        public DeckCreator.DeckCreatorVer1 deckCreator;

        private void Start()
        {
            // Two of the bundle names have Card.ImageVersion appended.
            List<string> list = new List<string>() {
                "piece_prefab", "spell_prefab", "hero_prefab", "frame_prefab/2",
                "deckcreator/eyezoom"+Card.ImageVersion,"deckcreator/heroroot"+Card.ImageVersion   ,"info"
            };
            CustomPrint.Q.print("加载组卡器场景",CustomPrint.Q.PrintType.Cache);
            StartCoroutine(AssetBundleLoader.Current.LoadBundles(list, deckCreator.LoadDeckCreator));
        }

    }
}

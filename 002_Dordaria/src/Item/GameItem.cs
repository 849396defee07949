using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Item
{
    /// <summary>
    /// One reward of a mail or a quest: the item key with its count, shown in a row of items.
    /// </summary>
    public class GameItem : MonoBehaviour
    {
        [SerializeField] private Text itemname;
        [SerializeField] private Text count;

        /// <summary>
        /// Clones the "GameItem" prefab of the standard bundle under parent. Without the prefab
        /// the clone throws, which the callers log and skip.
        /// </summary>
        public static GameItem GenerateItem(string key, int count, RectTransform parent)
        {
            GameItem item = Instantiate(AssetBundleLoader.Current.LoadAsset<GameItem>("standard", "GameItem", true), parent);
            item.itemname.text = key;
            item.count.text = "x" + count;
            return item;
        }
    }
}

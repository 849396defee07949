/*
 * Shows the current match type on a button and toggles it between "fun" and "ranked", writing the
 * new value back to GlobalConstants.PlayerSetting.
 */
using Dordaria.Core;
using Dordaria.Other.Multiple_Language_Support;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Dordaria.Other
{
    [RequireComponent(typeof(Button))]
    public class MatchModeSwitcher : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI text;

        /// <summary>
        /// A match_type other than "fun" or "ranked" leaves the label as it was, and the log then
        /// prints that old text.
        /// </summary>
        private void Awake()
        {
            var d = GlobalConstants.PlayerSetting;
            switch (d.match_type)
            {
                case "fun":
                    text.text = new Multiple_Language_String("娱乐", "Easy", "Facile", "イ一ジ一").Value;
                    break;
                case "ranked":
                    text.text = new Multiple_Language_String("天梯", "Ranked", "Classé", "ランク").Value;
                    break;
            }
            CustomPrint.Q.print("当前匹配模式为" + text.text);

        }

        /// <summary>
        /// Any value other than "fun" becomes "fun". The modified copy is assigned back to
        /// PlayerSetting, and then Awake runs again to refresh the label.
        /// </summary>
        public void Switch_Difficulty()
        {
            var d = GlobalConstants.PlayerSetting;
            if (d.match_type == "fun")
                d.match_type = "ranked";
            else
                d.match_type = "fun";
            GlobalConstants.PlayerSetting = d;
            Awake();
        }
    }
}

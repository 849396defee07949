/*
 * On Start, deactivates its own GameObject when the player setting ShowUIhelper is off.
 */
using Dordaria.Core;
using UnityEngine;

namespace Dordaria.Other
{
    public class ScreenHelperLoader : MonoBehaviour
    {
        void Start()
        {
            if (!GlobalConstants.PlayerSetting.ShowUIhelper)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

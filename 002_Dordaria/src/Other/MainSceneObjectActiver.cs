/*
 * Chooses which group of main-scene objects is shown, based on the static UnlockObject value. That
 * value is used once: after LoadObjectState it goes back to Main, so later loads show the default
 * group unless something sets it again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Other
{
    public class MainSceneObjectActiver : MonoBehaviour
    {
        /// <summary>
        /// Main through PuzzleEP1 are 0 to 3; Tcp has its explicit value.
        /// </summary>
        public enum MainSceneUnlockInfo
        {
            Main,
            StoryEP1,
            Tutorial,
            PuzzleEP1,

            Tcp = 0x2711,
        }
        /// <summary>
        /// Static, so it is shared by all instances and kept across scene loads; it starts as Main
        /// because Main is 0.
        /// </summary>
        public static MainSceneUnlockInfo UnlockObject;
        public List<GameObject> DefaultObject;
        public List<GameObject> PuzzleObject;
        public List<GameObject> StoryEP1Object;
        public List<GameObject> TurorialObject;
        public List<GameObject> TcpObject;

        public void LoadObjectState()
        {
            // All groups are hidden first so only the chosen one ends up active. An object listed
            // in several groups is active only if the chosen group contains it.
            SetListActive(DefaultObject, false);
            SetListActive(PuzzleObject, false);
            SetListActive(StoryEP1Object, false);
            SetListActive(TurorialObject, false);
            SetListActive(TcpObject, false);
            switch (UnlockObject)
            {
                case MainSceneUnlockInfo.Main:
                    SetListActive(DefaultObject, true);
                    break;
                case MainSceneUnlockInfo.PuzzleEP1:
                    SetListActive(PuzzleObject, true);
                    break;
                case MainSceneUnlockInfo.StoryEP1:
                    SetListActive(StoryEP1Object, true);
                    break;
                case MainSceneUnlockInfo.Tutorial:
                    SetListActive(TurorialObject, true);
                    break;
                case MainSceneUnlockInfo.Tcp:
                    SetListActive(TcpObject, true);
                    break;
                // A value outside the named members leaves every group hidden.
                default:
                    break;
            }
            // Resets the value so that a later call without a new value set shows only
            // DefaultObject.
            UnlockObject = MainSceneUnlockInfo.Main;
        }

        private void SetListActive(List<GameObject> list, bool active)
        {
            foreach (GameObject o in list)
                o.SetActive(active);

        }
    }
}

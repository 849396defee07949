/*
 * Greys out and disables a button, and re-enables it once at least atLeast of its request keys
 * appear in the player's unlocked list. Before matching, a "%Dif" placeholder in each key is
 * replaced by a suffix for the current difficulty.
 */
using System.Collections.Generic;
using System.Linq;
using Dordaria.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    [RequireComponent(typeof(Button))]
    public class LockableButton : MonoBehaviour
    {
        /// <summary>
        /// Keys checked against PlayerUnlock.unlocked. "%Dif" becomes _E, _N, _H or _L by
        /// difficulty; any other difficulty value leaves the key as written.
        /// </summary>
        public List<string> request;
        /// <summary>
        /// Match threshold. A value of 0 or less unlocks even with an empty request, because 0
        /// matches already meet it.
        /// </summary>
        public int atLeast;

        public void Lock()
        {
            Interacble(GetComponent<Button>(), false);
        }

        /// <summary>
        /// Tints every child Graphic, including inactive ones, 0.4 grey when locked or white when
        /// unlocked, which replaces any colour they had before. The try lets a button without a
        /// TransformScaler still get the other changes.
        /// </summary>
        private void Interacble(Button b, bool t)
        {
            b.interactable = t;
            foreach (Graphic g in b.transform.GetComponentsInChildren<Graphic>(true))
                if (!t)
                    g.color = new Color(0.4f, 0.4f, 0.4f, 1 );
                else
                    g.color = new Color(1 , 1 , 1 , 1 );
            try
            {
                b.GetComponent<TransformScaler>().enabled = t;
            }
            catch (System.Exception e) {}
        }

        /// <summary>
        /// Can only unlock and never re-locks. Example: keys "A%Dif" and "B%Dif" on Hard check
        /// "A_H" and "B_H"; with atLeast 1, one match is enough.
        /// </summary>
        public void TryUnlock()
        {
            int matched = 0;
            foreach (string s in request)
            {
                string temp = s;
                var e = GlobalConstants.PlayerSetting;
                switch (e.Difficulty)
                {
                    case Struct.Difficulty.Easy:
                        temp = temp.Replace("%Dif", "_E");
                        break;
                    case Struct.Difficulty.Normal:
                        temp = temp.Replace("%Dif", "_N");
                        break;
                    case Struct.Difficulty.Hard:
                        temp = temp.Replace("%Dif", "_H");
                        break;
                    case Struct.Difficulty.Lunatic:
                        temp = temp.Replace("%Dif", "_L");
                        break;
                }
                if (GlobalConstants.PlayerUnlock.unlocked.Contains(temp))
                    matched++;
            }
            if (matched>= atLeast)
                Interacble(GetComponent<Button>(), true);
        }
    }
}

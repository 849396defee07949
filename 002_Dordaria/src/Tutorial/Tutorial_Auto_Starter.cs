/*
 * Opens the tutorial for key the first time an object with this component is enabled, storing
 * shown keys as a JSON list in PlayerPrefs so each key opens automatically only once across
 * sessions.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Tutorial
{
    public class Tutorial_Auto_Starter : MonoBehaviour
    {

        [SerializeField]
        string key;

        static List<string> done;
        static List<string> Done
        {
            get
            {
                if (done == null)
                {
                    // Read once per run and cached; without a saved value the list starts empty.
                    done = JsonMapper.ToObject<List<string>>(PlayerPrefs.GetString("Tutorail_Done_List", "[]"));
                }
                return done;
            }
        }

        private void OnEnable()
        {
            if (!Done.Contains(key))
            {
                Done.Add(key);
                WritePrefs();
                Show();
            }
        }

        void WritePrefs()
        {
            PlayerPrefs.SetString("Tutorail_Done_List", JsonMapper.ToJson(Done));
        }

        public void Show()
        {
            TutorialHolder.Current.Show(key);
        }
    }
}

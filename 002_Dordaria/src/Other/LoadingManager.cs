/*
 * Shows a shared loading panel while any named loading request is open. Loading and Loadfinish
 * keep a count for each id in a static dictionary. The panel is instantiated once and kept across
 * scene loads. It is shown on each Loading call and hidden when the last id finishes or
 * ForceFinish clears them all. While the panel is active, Update rewrites its text each frame with
 * every open id and its elapsed time, and Progress_Bar binds text and progress callbacks to the
 * panel's bar.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
    public class LoadingManager : MonoBehaviour
    {
        /// <summary>
        /// Entry for one id: how many Loading calls are not yet matched by Loadfinish, and when the
        /// first of them began.
        /// </summary>
        public class LoadingStruct
        {
            public int count;
            public float startTime;
        }

        static LoadingManager SimpleLoad;
        static LoadingManager AdvanceLoad;

        [SerializeField] TextMeshProUGUI LoadingInfo;
        [SerializeField] Progress_Bar bar;

        public static bool IsLoadind => loadingRequest.Count != 0;

        static Dictionary<string, LoadingStruct> loadingRequest = new Dictionary<string, LoadingStruct>();

        /// <summary>
        /// The request is counted before the panel is looked up, so IsLoadind turns true even when
        /// no panel prefab can be found. Repeated calls keep the original startTime.
        /// </summary>
        public static void Loading(string id)
        {
            if (loadingRequest.ContainsKey(id))
            {
                loadingRequest[id].count++;
            }
            else
            {
                loadingRequest.Add(id, new LoadingStruct { count = 1, startTime = Time.time});
            }
            if (SimpleLoad == null)
            {
                SimpleLoad =
                    Resources.Load<LoadingManager>("SimpleLoading") ??AssetBundleLoader.Current.LoadAsset<LoadingManager>("_pre","SimpleLoading");
                if (SimpleLoad != null)
                {
                    SimpleLoad = Instantiate(SimpleLoad);
                    DontDestroyOnLoad(SimpleLoad.gameObject);
                }
                else
                {
                    return;
                }
            }

            SimpleLoad.gameObject.SetActive(true);
            SimpleLoad.LoadingInfo.text = __str__;
        }

        public static void Progress_Bar(Func<string> text,Func<float> func)
        {
            if (SimpleLoad == null)
            {
                SimpleLoad =
                    AssetBundleLoader.Current.LoadAsset<LoadingManager>("_pre", "SimpleLoading");
                if (SimpleLoad != null)
                {
                    SimpleLoad = Instantiate(SimpleLoad);
                    DontDestroyOnLoad(SimpleLoad.gameObject);
                }
                else
                {
                    return;
                }
            }
            SimpleLoad.bar.gameObject.SetActive(true);
            SimpleLoad.bar.get_text = text;
            SimpleLoad.bar.get_progress = func;
        }

        public static void Hide_Progress_Bar()
        {
            if (SimpleLoad == null)
            {
                return;
            }
            SimpleLoad.bar.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unknown ids are ignored. Two Loading("a") calls need two Loadfinish("a") calls before
        /// "a" disappears, and the panel hides only when no id remains.
        /// </summary>
        public static void Loadfinish(string id)
        {
            if (!loadingRequest.ContainsKey(id))
                return;
            loadingRequest[id].count--;
            if (loadingRequest[id].count <= 0)
                loadingRequest.Remove(id);
            if(loadingRequest.Count == 0 && SimpleLoad!=null)
                SimpleLoad.gameObject.SetActive(false);
        }

        public static void ForceFinish()
        {
            loadingRequest = new Dictionary<string, LoadingStruct>();
            if (SimpleLoad != null)
                SimpleLoad.gameObject.SetActive(false);
        }

        public static string __str__
        {
            get
            {
                string str = string.Empty;

                foreach (var i in loadingRequest)
                {
                    // One line per id: an id open for 1.23 seconds shows as its name followed by
                    // "... 1.2s".
                    str += $"{i.Key}... {(Time.time-i.Value.startTime):0.0}s\n";
                }
                return str;
            }
        }


        private void Update()
        {
            LoadingInfo.text = __str__;
        }
    }
}

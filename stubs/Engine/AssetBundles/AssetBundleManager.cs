// Stand-in for the AssetBundleManager of Unity's asset bundle samples (AssetBundles.AssetBundleManager,
// LoadedAssetBundle, AssetBundleLoadAssetOperation; not on this machine), as AssetBundleLoader calls it. Each bundle
// is downloaded with WWW from BaseDownloadingURL + its name and read from its text; a download that is done moves
// from m_DownloadingWWWs to m_LoadedAssetBundles at the next frame. The manifest is the bundle named after the
// platform, Android.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    public class LoadedAssetBundle
    {
        public AssetBundle m_AssetBundle;

        public LoadedAssetBundle(AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
        }
    }

    // Yielded (or run as a coroutine) until the bundle and its dependencies are loaded or one failed; then GetAsset
    // gives the asset, or null.
    public class AssetBundleLoadAssetOperation : IEnumerator
    {
        readonly string bundleName, assetName;
        readonly Type type;
        UnityEngine.Object asset;
        bool done;

        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type)
        {
            this.bundleName = bundleName;
            this.assetName = assetName;
            this.type = type;
        }

        public T GetAsset<T>() where T : UnityEngine.Object => asset as T;

        public object Current => null;

        public bool MoveNext()
        {
            if (done) return false;
            var bundle = AssetBundleManager.GetLoadedAssetBundle(bundleName, out string error);
            if (bundle != null) asset = bundle.m_AssetBundle.LoadAsset(assetName, type);
            done = bundle != null || error != null;
            return !done;
        }

        public void Reset() { }
    }

    public static class AssetBundleManager
    {
        const string Platform = "Android";

        public static string BaseDownloadingURL = "";
        public static AssetBundleManifest m_AssetBundleManifest;
        public static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
        public static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
        public static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
        static readonly Dictionary<string, string> errors = new Dictionary<string, string>();

        static AssetBundleManager()
        {
            Player.Tick += Update;
        }

        // Downloads the manifest bundle; the operation ends when it is in.
        public static AssetBundleLoadAssetOperation Initialize()
        {
            LoadAssetBundle(Platform, true);
            return new AssetBundleLoadAssetOperation(Platform, "AssetBundleManifest", typeof(AssetBundleManifest));
        }

        // Starts the download; true when it was not loaded or on its way, so the caller has its dependencies to load.
        public static bool LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            return !LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest) && !isLoadingAssetBundleManifest;
        }

        // True when the bundle is loaded or on its way already; else starts its download.
        public static bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            if (m_LoadedAssetBundles.ContainsKey(assetBundleName) || m_DownloadingWWWs.ContainsKey(assetBundleName))
                return true;
            errors.Remove(assetBundleName);
            m_DownloadingWWWs.Add(assetBundleName, new WWW(BaseDownloadingURL + assetBundleName));
            return false;
        }

        // The manifest lists no variants, so a name stays as it is.
        public static string RemapVariantName(string assetBundleName) => assetBundleName;

        // The bundle once it and every dependency recorded for it are loaded; else null, with the download error if
        // one failed.
        public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            if (errors.TryGetValue(assetBundleName, out error)) return null;
            if (!m_LoadedAssetBundles.TryGetValue(assetBundleName, out var bundle)) return null;
            if (m_Dependencies.TryGetValue(assetBundleName, out var dependencies))
                foreach (var dependency in dependencies)
                {
                    if (errors.TryGetValue(dependency, out error)) return null;
                    if (!m_LoadedAssetBundles.ContainsKey(dependency)) return null;
                }
            return bundle;
        }

        // Loads the bundle with its dependencies if needed, and the asset from it.
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            assetBundleName = RemapVariantName(assetBundleName);
            if (LoadAssetBundle(assetBundleName, false) && m_AssetBundleManifest != null)
            {
                var dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
                if (dependencies.Length > 0)
                {
                    for (int i = 0; i < dependencies.Length; i++)
                        dependencies[i] = RemapVariantName(dependencies[i]);
                    m_Dependencies.Add(assetBundleName, dependencies);
                    foreach (var dependency in dependencies)
                        LoadAssetBundleInternal(dependency, false);
                }
            }
            return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type);
        }

        // Unloads the bundle, and each of its dependencies that no other loaded bundle depends on.
        public static void UnloadAssetBundle(string assetBundleName)
        {
            Unload(assetBundleName);
            if (!m_Dependencies.TryGetValue(assetBundleName, out var dependencies)) return;
            m_Dependencies.Remove(assetBundleName);
            foreach (var dependency in dependencies)
            {
                bool used = false;
                foreach (var other in m_Dependencies.Values) used |= Array.IndexOf(other, dependency) >= 0;
                if (!used) Unload(dependency);
            }
        }

        static void Unload(string assetBundleName)
        {
            if (!m_LoadedAssetBundles.TryGetValue(assetBundleName, out var loaded)) return;
            m_LoadedAssetBundles.Remove(assetBundleName);
            loaded.m_AssetBundle.Unload(false);
        }

        // The player's reset unloaded every bundle: the maps start again empty, and downloads begun before it are dropped.
        internal static void Forget()
        {
            m_LoadedAssetBundles.Clear();
            m_DownloadingWWWs.Clear();
            m_Dependencies.Clear();
            errors.Clear();
            m_AssetBundleManifest = null;
        }

        static void Update()
        {
            foreach (var pair in new List<KeyValuePair<string, WWW>>(m_DownloadingWWWs))
            {
                WWW www = pair.Value;
                if (!www.isDone) continue;
                m_DownloadingWWWs.Remove(pair.Key);
                if (!string.IsNullOrEmpty(www.error))
                {
                    errors[pair.Key] = www.error;
                    Debug.LogError("Failed downloading bundle " + pair.Key + " from " + www.url + ": " + www.error);
                    continue;
                }
                var bundle = AssetBundle.FromText(pair.Key, www.text);
                m_LoadedAssetBundles.Add(pair.Key, new LoadedAssetBundle(bundle));
                if (pair.Key == Platform)
                    m_AssetBundleManifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            }
        }
    }
}

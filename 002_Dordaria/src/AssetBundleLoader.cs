/*
 * Keeps one persistent loader object that wraps AssetBundleManager for downloading bundles and
 * reading assets from them. Init runs the manager's setup once, guarded by the step counter, so
 * callers that arrive during setup wait instead of starting it again; every load path awaits Init
 * first. LoadBundles fetches a list of bundles one after another, then each bundle's dependencies,
 * and drives the loading screen's progress bar through Check_Progress. LoadAsset reads only from
 * bundles that are already loaded. LoadAssetAsync and LoadAssetsAsync go through
 * InstantiateGameObjectAsync, which loads the bundle on demand and always calls back, with null on
 * failure.
 */
using UnityEngine;
using System.Collections;
using System;
using CustomPrint;
using AssetBundles;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using Dordaria.Other;

public class AssetBundleLoader : MonoBehaviour
{
    /// <summary>
    /// Init uses the first base URL when a file named LocalABLoader exists in the working
    /// directory, otherwise the second.
    /// </summary>
    public static readonly string LocalURL = "http://127.0.0.1:7888/AssetBundles/Android/";
    public static readonly string PathURL = "http://203.0.113.10:8080/AssetBundles/Android/";
    public SpriteRenderer test;
    //Current
    static AssetBundleLoader current;
    /// <summary>
    /// Lazy lookup: it uses the instance already in the scene, otherwise it instantiates the
    /// "AssetBundleLoader" prefab from Resources.
    /// </summary>
    public static AssetBundleLoader Current
    {
        get
        {
            if (current == null)
            {
                current = UnityEngine.Object.FindObjectOfType<AssetBundleLoader>();
                if (current == null)
                {
                    current = UnityEngine.Object.Instantiate<AssetBundleLoader>(UnityEngine.Resources.Load<AssetBundleLoader>("AssetBundleLoader"));
                }
            }
            return current;
        }
        private set{ current = value; }
    }

    /// <summary>
    /// Only the first instance claims the static slot and survives scene loads; later instances are
    /// left as they are, not destroyed.
    /// </summary>
    private void Awake()
    {
        if (current == null)
        {
            current = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Init progress: 0 not started, 1 running, 2 done.
    /// </summary>
    int step = 0;
    public IEnumerator LoadBundles(List<string> assetbundles, Action callback)
    {
        yield return StartCoroutine(Init());
        LoadingManager.Loading("加载资源");
        foreach (var ab in assetbundles)
        {
            bool isLoadDependencies = false;
            // A bundle that is already loaded skips the request, so its wait passes at once and
            // isLoadDependencies stays false; its dependencies are not walked again.
            if (!AssetBundleManager.m_LoadedAssetBundles.ContainsKey(ab))
            {
                isLoadDependencies = AssetBundleManager.LoadAssetBundle(ab, false);
                Q.print("加载AssetBundle" + ab, Q.PrintType.mark);
                // Label example: the third of five bundles reads "3/5" then the name. FindIndex
                // takes the first match, so a repeated name shows its first position.
                string s = (assetbundles.FindIndex(x => x == ab)+ 1) + "/" + assetbundles.Count + "\n" + ab;
                // The progress bar re-evaluates both lambdas, so the count in brackets tracks
                // downloads still in flight.
                LoadingManager.Progress_Bar(() => "(" + AssetBundleManager.m_DownloadingWWWs.Count + ") " + s, () => Check_Progress(ab));
            }

            yield return new WaitUntil(() => AssetBundleManager.m_LoadedAssetBundles.ContainsKey(ab));
            if (isLoadDependencies)
            {

                // Get dependecies from the AssetBundleManifest object..
                if (AssetBundleManager.m_AssetBundleManifest == null)
                {
                    Debug.LogError("Please initialize AssetBundleManifest by calling AssetBundleManager.Initialize()");
                    // Skips only this bundle's dependencies; the loop goes on with the remaining
                    // bundles.
                    continue;
                }
                var dependencies = AssetBundleManager.m_AssetBundleManifest.GetAllDependencies(ab);
                if (dependencies.Length == 0)
                    continue;
                for (int i = 0; i < dependencies.Length; i++)
                    dependencies[i] = AssetBundleManager.RemapVariantName(dependencies[i]);
                // Record and load all dependencies.
                AssetBundleManager.m_Dependencies.Add(ab, dependencies);
                for (int i = 0; i < dependencies.Length; i++)
                {
                    // Each dependency is requested and waited for before the next one starts.
                    AssetBundleManager.LoadAssetBundleInternal(dependencies[i], false);
                    string s = (assetbundles.FindIndex(x => x == ab) + 1) + "/" + assetbundles.Count + "\n" + dependencies[i];
                    // Copied per iteration so the progress lambda keeps this dependency's name.
                    string st = dependencies[i];
                    LoadingManager.Progress_Bar(()=> "(" + (dependencies.Length - i)+ ") "+ s, ()=> Check_Progress(st));
                    yield return new WaitUntil(() => AssetBundleManager.m_LoadedAssetBundles.ContainsKey(dependencies[i]));
                }
            }
        }
        LoadingManager.Hide_Progress_Bar();
        // Two-second pause after the bar is hidden, before the loading entry is finished and the
        // callback runs.
        yield return new WaitForSeconds(2);
        LoadingManager.Loadfinish("加载资源");
        callback();
    }


    #region 方式1
    /// <summary>
    /// 同步加载
    /// </summary>
    /// <typeparam name="T">要读取的物体类型</typeparam>
    /// <param name="assetBundleName">包裹名</param>
    /// <param name="assetName">物体名</param>
    /// <param name="isComponent">是否是组件</param>
    public T LoadAsset<T>(string assetBundleName, string assetName, bool isComponent = true) where T : UnityEngine.Object
    {
        // This method never starts a download. It returns null when the bundle is not loaded or
        // the GameObject is missing, and GetComponent gives null when the component is absent.
        Q.print("同步从" + assetBundleName + "中加载" + assetName, Q.PrintType.mark);

        T obj;
        string assetBundleName2;
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName,out assetBundleName2);
        if (bundle == null)
            return null;
        if (isComponent)
        {
            GameObject go = bundle.m_AssetBundle.LoadAsset<GameObject>(assetName);
            if (go == null)
                return null;
            obj = go.GetComponent<T>();
        }
        else
        {
            obj = (T)bundle.m_AssetBundle.LoadAsset(assetName, typeof(T));
        }

        return obj;
    }

    #endregion
    #region 方法2
    //自动完成资源动态下载，调用此方法之后会自动下载assetbundle
    /// <summary>
    /// 异步加载
    /// </summary>
    /// <typeparam name="T">读取物体类型</typeparam>
    /// <param name="assetBundleName">assetBundle的名字</param>
    /// <param name="assetName">要读取的物体的名字</param>
    /// <param name="isComponent">是否是组件</param>
    /// <param name="callback">异步加载结束后的回调，会以要读取的物体类型回传读取到的物体，可以使用lamada将加载来的物体赋给变量，也可直接在回调中创建其他固定物体</param>
    public void LoadAssetAsync<T>(string assetBundleName, string assetName, bool isComponent, Action<T> callback) where T : UnityEngine.Object
    {
        StartCoroutine(InstantiateGameObjectAsync<T>(assetBundleName, assetName, isComponent, callback));
    }
    /// <summary>
    /// The three arrays are read by the same index. The callback fires once, after the last load
    /// reports, with results placed by index whatever order they finish in. With empty arrays no
    /// load runs and the callback is never called.
    /// </summary>
    public void LoadAssetsAsync<T>(string[] assetBundleNames, string[] assetNames, bool[] areComponents, Action<T[]> callback) where T : UnityEngine.Object
    {
        int completed = 0;
        int request = assetBundleNames.Length;
        T[] assets = new T[assetBundleNames.Length];
        for (int i= 0;i< assetBundleNames.Length;i++)
        {
            // Copied per iteration so each callback writes its own slot.
            int n = i;
            StartCoroutine(InstantiateGameObjectAsync<T>(assetBundleNames[n], assetNames[n], areComponents[n], a=> { assets[n] = a; if (++completed == request) { callback(assets); } }));
        }
    }
    #endregion

    #region 部分重要方法
    public IEnumerator Init(Action callback=null)
    {
        if (step == 0)
        {
            Q.print("AssetBundleLoader加载器初始化开始", Q.PrintType.start);
            LoadingManager.Loading("AssetBundleLoader加载器初始化开始");
            step = 1;

            // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
            AssetBundleManager.BaseDownloadingURL = File.Exists("LocalABLoader") ? LocalURL : PathURL;
            yield return AssetBundleManager.Initialize();

            Q.print("AssetBundleLoader加载器初始化完毕", Q.PrintType.ok);
            LoadingManager.Loadfinish("AssetBundleLoader加载器初始化开始");
            step = 2;
        }
        // A caller that arrives while step is 1 waits here until the first caller's setup
        // finishes.
        yield return new WaitUntil(()=> step==2);
        if (callback != null)
            callback();
    }

    /// <summary>
    /// 协程异步实体化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="isComponent"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    protected IEnumerator InstantiateGameObjectAsync<T>(string assetBundleName, string assetName, bool isComponent,Action<T> callback) where T : UnityEngine.Object
    {
        yield return StartCoroutine(Init());
        T asset = null;
        // The finally block hands the asset to the callback even when a load throws, then null is
        // passed and the exception still propagates.
        try
        {
            string assetBundleName2;
            LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out assetBundleName2);
            if (bundle != null)
            {
                Q.print("从已加载的" + assetBundleName + "中读取" + assetName, Q.PrintType.ok);
                if (isComponent)
                {
                    // A missing asset makes LoadAsset return null, so this line throws and the
                    // finally block passes null.
                    asset = bundle.m_AssetBundle.LoadAsset<GameObject>(assetName).GetComponent<T>();
                }
                else
                {
                    asset = (T)bundle.m_AssetBundle.LoadAsset(assetName, typeof(T));
                }
            }
            else
            {
                Q.print("加载" + assetBundleName + "并读取" + assetName, Q.PrintType.mark);
                if (isComponent)
                {
                    // Loads the bundle and the asset through the manager's operation, run as a
                    // nested coroutine.
                    AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
                    yield return StartCoroutine(request);
                    asset = request.GetAsset<GameObject>().GetComponent<T>();
                }
                else
                {
                    AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
                    yield return StartCoroutine(request);
                    asset = (T)request.GetAsset<UnityEngine.Object>();
                }
            }
        }
        finally
        {
            callback(asset);
        }
    }

    public void UnLoadAb(string key)
    {
        AssetBundleManager.UnloadAssetBundle(key);
    }

    //查看进度
    public float Check_Progress(string key)
    {
        if (AssetBundleManager.m_DownloadingWWWs.ContainsKey(key))
        {
            return AssetBundleManager.m_DownloadingWWWs[key].progress;
        }
        else
        {
            return AssetBundleManager.m_LoadedAssetBundles.ContainsKey(key)? 1 : 0 ;
        }
    }
    #endregion 
}

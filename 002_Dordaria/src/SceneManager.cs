/*
 * Scene-flow helpers meant to be called from UI. TosceneS records the active scene in lastscene,
 * posts loading messages and runs LoadScene; LoadDeckSelector spawns and configures the deck
 * selector. The remaining methods show an error popup, stop grid Fungus or destroy an object.
 */
using Dordaria.Core;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Dordaria.Other;
using UnityEngine.UI;

public class Scenemanager : MonoBehaviour
{
    /// <summary>
    /// Static, so the name of the scene left by the last TosceneS call survives the scene change.
    /// </summary>
    public static string lastscene = string.Empty;
    public void TosceneS(string s)
    {
        lastscene = SceneManager.GetActiveScene().name;
        LoadingManager.Loading("加载场景" + s);
        if (s== "DeckCreatorVer1")
        {
         LoadingManager.Loading("初始化组卡器");
        }
        StartCoroutine(LoadScene(s));
    }
    /// <summary>
    /// Activation is held back while the scene loads, and progress is checked once per real-time
    /// second. Once progress reaches 0.8 the scene may activate and the loading message is closed.
    /// When LoadSceneAsync gives null, the scene's asset bundle is loaded instead (for example
    /// scene/battle for a scene named Battle) and LoadScene is started again.
    /// </summary>
    IEnumerator LoadScene(string s)
    {
        AsyncOperation unLoadScene = null;
        unLoadScene = SceneManager.LoadSceneAsync(s);
        if (unLoadScene != null)
        {
            unLoadScene.allowSceneActivation = false;
            while (unLoadScene.progress < 0.8f)
            {
                yield return new WaitForSecondsRealtime(1f);
            }
            unLoadScene.allowSceneActivation = true;
            LoadingManager.Loadfinish("加载场景" + s);
            yield return null;
        }
        else
        {
            AssetBundleLoader ab = AssetBundleLoader.Current;
            List<string> stringsName = new List<string>();
            stringsName.Add("scene/"+s.ToLower());
            StartCoroutine(ab.LoadBundles(stringsName,delegate { StartCoroutine(LoadScene(s)); }));
        }
    }
    public void LoadDeckSelector(string s)
    {
        StartCoroutine(NewMethod(s));
    }

    /// <summary>
    /// The real-time waits keep running when the time scale is 0. The selector receives this
    /// manager, then the target scene name, and only then AskDeck is called.
    /// </summary>
    private IEnumerator NewMethod(string s)
    {
        LoadingManager.Loading("加载选卡器");
        yield return new WaitForSecondsRealtime(0.5f);
        Deckselector maindecksel = Instantiate(AssetBundleLoader.Current.LoadAsset<Deckselector>("standard", "decksel"));
        yield return new WaitForSecondsRealtime(0.5f);
        maindecksel.sm = this;
        maindecksel.scenename = s;
        maindecksel.AskDeck();
        LoadingManager.Loadfinish("加载选卡器");
    }

    public void UnknownError(string s)
    {
        // The popup comes from Resources, and its descendant named Text shows s.
        GameObject g = Instantiate<GameObject>(Resources.Load<GameObject>("UnknownError"));
        g.transform.FindChildByRecursive("Text").GetComponent<Text>().text = s;
    }

    public void StopGridFungus()
    {
        FindObjectOfType<Grid>().StopFungus();
    }

    /// <summary>
    /// 封装函数
    /// </summary>
    /// <param name="obj"></param>
    public void DestroyThis(GameObject obj)
    {
        Destroy(obj);
    }
}

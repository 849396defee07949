using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;
public class Timeoutcpt : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(timeout());
    }

    /// <summary>
    /// 场景加载一段时间后会自动进入主场景
    /// </summary>
    /// <returns></returns>
    IEnumerator timeout()
    {
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene("mainscene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

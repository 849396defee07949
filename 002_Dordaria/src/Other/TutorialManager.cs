/*
 * Shows a tutorial page by page. StartTutorial stores a completion callback and fades in the first
 * page, or the skipindex page when the player setting skips the tutorial. NextPage fades the
 * current page out and the next page in. Going past the last page, or starting with an empty list,
 * ends in Finish. Finish invokes the callback once, clears it and destroys this object after the
 * fade time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Dordaria.Other
{
    public class TutorialManager : MonoBehaviour
    {
        public bool ignoringSkip;

        public List<GameObject> tutorialPage;

        public int skipindex;

        int currentPage;

        System.Action callback;


        public void StartTutorial(System.Action callback)
        {
            this.callback = callback;
            currentPage = Core.GlobalConstants.PlayerSetting.SkipTutorial ? skipindex : 0;
            CustomPrint.Q.print("开始教程", CustomPrint.Q.PrintType.Error);
            try
            {
                StartCoroutine(FadeIn(tutorialPage[currentPage]));
            }
            catch (System.Exception)
            {
                //防止出现教程为空的情况
                Finish();
            }
        }

        IEnumerator FadeIn(GameObject obj)
        {
            obj.SetActive(true);
            var imgs = obj.transform.GetComponentsInChildren<UnityEngine.UI.Graphic>();
            foreach (var item in imgs)
            {
                //防止出现还未渐出就影藏对象的情况
                item.CrossFadeAlpha(0, 0, true);
                item.CrossFadeAlpha(1, 0.3f, true);
            }
            yield return null;
        }
        IEnumerator FadeOut(GameObject obj)
        {
            var imgs = obj.transform.GetComponentsInChildren<UnityEngine.UI.Graphic>();
            foreach (var item in imgs)
            {
                item.CrossFadeAlpha(0, 0.3f, true);
            }
            // Waits until the 0.3 s fade has finished before the page is hidden.
            yield return new WaitForSecondsRealtime(0.3f);
            obj.SetActive(false);
        }

       

        public void NextPage()
        {
            // A null callback means the tutorial has not started or has already finished, so calls
            // do nothing.
            if (callback != null)
            {
                try
                {
                    StartCoroutine(FadeOut(tutorialPage[currentPage]));
                    // Once currentPage moves past the last page, indexing throws and the catch
                    // ends the tutorial.
                    StartCoroutine(FadeIn(tutorialPage[++currentPage]));
                }
                catch (System.Exception)
                {
                    Finish();
                }
            }
        }

        public void Finish()
        {
            StartCoroutine(EFinish());
        }

        IEnumerator EFinish()
        {
            // The callback is cleared before it runs, so NextPage stops responding during the
            // final wait.
            var done = callback;
            callback = null;
            done();
            yield return new WaitForSecondsRealtime(0.3f);
            Destroy(gameObject);
        }
      
    }
}

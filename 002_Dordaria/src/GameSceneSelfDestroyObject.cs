/*
 * Shows a UI object, then hides it after a timed pop-in and fade-out. Run activates it and starts
 * a coroutine. The coroutine scales it from zero and fades every child Graphic in over 0.3 s,
 * holds, fades out over 0.3 s, and then deactivates the object rather than destroying it, so Run
 * can be called again.
 */
using System.Collections;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneSelfDestroyObject : MonoBehaviour {

    public void Run(float delay = 1.7f) {
        this.gameObject.SetActive(true);
        StartCoroutine(this.SelfDestroy(delay));
    }

    private IEnumerator SelfDestroy(float delay) {
        transform.localScale = Vector3.zero;
        foreach(var i in GetComponentsInChildren<Graphic>()) {
            i.canvasRenderer.SetAlpha(0);
        }
        transform.DOScale(1f, 0.3f);
        foreach (var i in GetComponentsInChildren<Graphic>())
        {
            i.CrossFadeAlpha(1, 0.3f, true);
        }
        // With the default delay of 1.7, the sequence is 0.3 s fade-in, 1.1 s hold and 0.3 s
        // fade-out, totalling the delay. Realtime waits ignore Time.timeScale.
        yield return new WaitForSecondsRealtime(0.3f);
        yield return new WaitForSecondsRealtime(delay - 0.6f);
        foreach (var i in GetComponentsInChildren<Graphic>())
        {
            i.CrossFadeAlpha(0, 0.3f, true);
        }
        yield return new WaitForSecondsRealtime(0.3f);

        this.gameObject.SetActive(false);
    }
}

/*
 * Gives a press effect: on pointer down the target tweens to 97% of the scale it had at Start, and
 * on release it tweens back, each in 0.05 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;


public class TransformScaler :MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    public Transform target;

    public float scal;

    public int duration;

    Vector3 originalscal;
    private void Start()
    {
        // Falls back to this object when no target is assigned; the scale captured here is the one
        // every release restores.
        if (target == null) target = transform;
        originalscal = target.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        target.DOScale(0.97f * originalscal, 0.05f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        target.DOScale(originalscal, 0.05f);
    }

    IEnumerator Down()
    {
        for (int i = 0; i < duration; i++)
        {
            target.localScale *= scal;
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator Up()
    {
        for (int i = 0; i < duration; i++)
        {
            target.localScale /= scal;
            yield return new WaitForEndOfFrame();
        }
    }

    private void OnDisable()
    {
            
    }
}

/*
 * Slides every child of this transform to EndX one after another with a DOTween sequence, fading
 * each one in. Children start from RightX when entering and from LeftX when going back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScroller : MonoBehaviour
{
    [SerializeField] private float LeftX;
    [SerializeField] private float EndX;
    [SerializeField] private float RightX;

    public void EntreIn()
    {
        Anim(true);
    }

    public void BackTo()
    {
        Anim(false);
    }

    private void Anim(bool entre)
    {
        Sequence s = DOTween.Sequence();
        // Every child is moved to the start X first, so none of them sits at its end position
        // before its staggered turn comes.
        foreach (Transform t in transform)
        {
            t.localPosition=new Vector3(entre?RightX:LeftX,t.localPosition.y,t.localPosition.z);
        }
        int max = transform.childCount;
        foreach (Transform trs in transform)
        {
            // Each callback starts a 0.4 second move and fade; the 0.1 second interval after it
            // staggers the starts, so four children begin at 0, 0.1, 0.2 and 0.3 seconds.
            s.AppendCallback(() =>
             {
                 trs.DOLocalMoveX(EndX, 0.4f).Play();
                 foreach (Graphic g in trs.GetComponentsInChildren<Graphic>())
                 {
                     // The alpha is set to 0 and then tweened to 1, and the colour channels are
                     // kept.
                     g.color=new Color(g.color.r,g.color.g,g.color.b,0);
                     g.DOColor(new Color(g.color.r,g.color.g,g.color.b,1), 0.4f);
                 }
             });
            s.AppendInterval(0.1f);
        }
    }
}

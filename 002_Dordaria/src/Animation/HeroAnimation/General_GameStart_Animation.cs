/*
 * Plays a hero entrance on a temporary canvas: the hero is cloned onto the canvas's "up" or "down"
 * area, a comet particle plays, and the clone slides in, slows, and shrinks to nothing. The
 * original's "image" child stays hidden until the canvas, with the clone under it, is destroyed at
 * the end of the sequence.
 */
using System;
using System.Linq;
using Dordaria.Animation.HeroAnimation;
using Dordaria.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Animation.HeroAnimation {
    [RequireComponent(typeof(Hero))]
    public class General_GameStart_Animation : HeroAnimiation {
        public virtual void Play (bool enemyside = false, Action finishcallback = null) {
            var canvas = Instantiate(AssetBundleLoader.Current.LoadAsset<Canvas>("standard", "HeroAnimationCanvas", true));
            var hero = GetComponent<Hero>();
            var pos = hero.transform.localPosition;
            // From here on, hero refers to the clone; the original object is left in place with
            // its image hidden.
            hero = Instantiate(hero);
            var s = Instantiate(AssetBundleLoader.Current.LoadAsset<ParticleSystem>("particle/standard", "彗星", true));
            // Found on this component's own object, not the clone, so the real hero stays
            // invisible during the entrance.
            var img = transform.Find("image").gameObject;
            img.SetActive(false);
            s.GetComponent<ParticleSystem>().Play();
            var anim = DOTween.Sequence();
            if (enemyside) {
                hero.transform.SetParent(canvas.transform.Find("up"));
                hero.transform.position = new Vector3(10, 6, 0);
                // A negative x scale mirrors the enemy clone so it faces the other way.
                hero.transform.localScale = new Vector3(-1, 1) * 2.5f;
                // The canvas is removed 3.4 seconds in: 0.6 + 1.5 + 0.1 of movement and scaling
                // plus a 1.2 second pause.
                anim.Append(hero.transform.DOMoveX(2, 0.6f).SetEase(Ease.OutCirc)).Append(hero.transform.DOMoveX(1.5f, 1.5f).SetEase(Ease.OutQuad)).Append(hero.transform.DOScale(0, 0.1f)).AppendInterval(1.2f).AppendCallback(() => {
                    Destroy(canvas.gameObject);
                    img.SetActive(true);
                }).Play();

                s.GetComponent<Animator>().Play("lefthero");
            } else {
                hero.transform.SetParent(canvas.transform.Find("down"));
                hero.transform.position = new Vector3(-3, 1, 0);
                hero.transform.localScale = Vector3.one * 2.5f;
                anim.Append(hero.transform.DOMoveX(4, 0.6f).SetEase(Ease.OutCirc)).Append(hero.transform.DOMoveX(4.5f, 1.5f).SetEase(Ease.OutQuad)).Append(hero.transform.DOScale(0, 0.1f)).AppendInterval(1.2f).AppendCallback(() => {
                    Destroy(canvas.gameObject);
                    img.SetActive(true);
                }).Play();

                s.GetComponent<Animator>().Play("righthero");
            }
            StartCoroutine(GlobalConstants.DelayDestroy(s.gameObject, 10f));
            // Runs right away, before any of the tweens have finished.
            if (finishcallback != null)
                finishcallback();
        }
    }


    /// <summary>
    /// Base for hero animations, requiring a Hero component on the same object.
    /// </summary>
    [RequireComponent(typeof(Hero))]
    public abstract class HeroAnimiation : MonoBehaviour {

    }
}

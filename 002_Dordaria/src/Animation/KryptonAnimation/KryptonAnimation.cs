/*
 * Displays a text effect for a rarity from 2 to 5, hides it through a DOTween callback, then
 * invokes the optional callback before yielding once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Dordaria.Animation.KryptonAnimation
{
	public class KryptonAnimation : MonoBehaviour
	{
		[SerializeField] private Text effect = null;

		public virtual IEnumerator Play(int rarity,  Action callback = null)
		{
			// Play is an iterator, so this throws on the first MoveNext, not when Play is called.
			if (rarity < 2 || rarity > 5) throw new Exception("不支持的稀有度");
			effect.gameObject.SetActive(true);
			effect.text = "假装这里有" + rarity + "星特效";

			DOTween.Sequence().AppendCallback(() =>
			{
				effect.gameObject.SetActive(false);
			});

			if (callback != null) callback();

			yield return null;
		}
	}

}

/*
 * Shows a short-lived message. PopMsg writes the text into this template, clones it under the same
 * parent and activates the clone. The clone fades in, starts fading out after half a second and
 * destroys itself after two seconds.
 */
using Dordaria.Tutorial;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Dordaria.DeckCreator
{
	public class PopWindows : MonoBehaviour
	{ 

		[SerializeField]
		TextMeshProUGUI text;
		public void PopMsg(string s)
		{
			// The text is set before cloning so the clone inherits it, and each call adds a
			// separate clone.
			text.text = s;

			PopWindows pw=Instantiate<PopWindows>(this, transform.parent);

			pw.gameObject.SetActive(true);

			pw.Invoke("FadeIn", 0);

			pw.Invoke("FadeOut", 0.5f);

			pw.Invoke("Destroy", 2);

		}

		[ContextMenu("Test")]
		public void Test()
		{
			PopMsg("test");
		}

		public void FadeIn()
		{
			Graphic[] _bitmaps = GetComponentsInChildren<Graphic>();

			foreach(var x in _bitmaps)
            {
				x.CrossFadeAlpha(1, .2f, true );
            }
		}

		public void FadeOut()
		{
			Graphic[] _bitmaps = GetComponentsInChildren<Graphic>();

			foreach (var x in _bitmaps)
			{
				x.CrossFadeAlpha(0, .5f, true);
			}

		}

		public void Destroy()
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}

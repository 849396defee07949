/*
 * Displays one shared detail panel for a piece or spell. On first use, Show instantiates the panel
 * from an asset bundle and keeps it across scene loads. It fills in name, cost, stats, artwork,
 * description and rarity stars, sizes the text area and fades everything in. The static showing
 * flag blocks another Show until Hide runs. Hide starts a timed fade-out that deactivates the
 * panel, and Reload destroys the instance so the next Show builds a new one.
 */
using Dordaria.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;  
using CustomPrint;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.Other
{
	public class Infoboard : MonoBehaviour
	{ 
		[SerializeField]
		[Header("技能文字")]
		TextMeshProUGUI describe;

		[SerializeField]
		RectTransform content;

		[SerializeField]
		[Header("数值")]
		TextMeshProUGUI hp, attack, cost;

		[SerializeField]
		[Header("其他")]
		List<GameObject> star;

		[SerializeField]
		Image frame;

		[SerializeField]
		Sprite[] frames;

		[SerializeField]
		GameObject attackType;

		[SerializeField]
		TextMeshProUGUI cardname;

		[SerializeField]
		Image img;

		[SerializeField]
		Transform trans;

		static Infoboard info;

		Coroutine fading;

		public static bool showing;

		/// <summary>
		/// 使得立绘同比例缩放
		/// </summary>
		public static void ScalTo(Image charac, float scal, bool Byheight)
		{
			try
			{
				if (charac == null || charac.sprite == null)
                {
					return;
                }
				float factor;

				// Height over width keeps the aspect ratio. By height, scal 1600 with factor 2
				// gives 1600 tall by 800 wide; otherwise scal is the width and the height is scal
				// times factor.
				factor = charac.sprite.bounds.size.y / charac.sprite.bounds.size.x;

				if (Byheight)
				{
					charac.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, scal);
					charac.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scal / factor);
				}
				else
				{

					charac.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, scal * factor);
					charac.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, scal);
				}
			}
			catch
			{

				Q.print("#####缩放图片出错#####");

			}


		}

		public static IEnumerator Show(IDescriptable card)
		{
			if (info == null)
			{
				info = GameObject.Instantiate(AssetBundleLoader.Current.LoadAsset<Infoboard>("info", "02", true));
				DontDestroyOnLoad(info.gameObject);
				info.gameObject.SetActive(false);
			}

			try
			{
				// While showing is true, further calls do nothing, so a visible panel is not
				// refilled until Hide clears the flag.
				if (!showing)
				{
					showing = true;

					// A fade-out still running from Hide is stopped; otherwise its coroutine would
					// deactivate the panel just shown.
					if (info.fading != null)
					{
						info.StopCoroutine(info.fading);
						info.fading = null;
					}

					if (card is Core.Piece)
					{
						Core.Piece target = card as Core.Piece;

						info.attack.text = target.Current_Attack.ToString();
						info.cardname.text = target.Name_Depend_On_Language;
						info.hp.text = target.Current_Max_Hp.ToString();
						info.cost.text = target.Cost.ToString();

						target.Full_Img((sprite) =>
						{
							info.img.sprite = sprite;
							ScalTo(info.img, 1600, true);

						});

						info.describe.text = TutorialHolder.AddLink(target.Description);
					}

					if (card is Core._Spell.Spell)
					{
						Core._Spell.Spell target = card as Core._Spell.Spell;

						info.attack.text = "";
						info.cardname.text = target.Name_Depend_On_Language;
						info.hp.text = "";
						info.cost.text = target.Cost.ToString();

						target.Full_Img((spr) =>
						{
							info.img.sprite = spr;
							ScalTo(info.img, 600, true);
						});

						info.describe.text = target.Description;
					}

					try
					{
						// All five stars are turned off, then the first Rarity ones are turned on.
						// The frame index is Rarity minus one, so Rarity 3 uses frames[2]. An
						// out-of-range rarity is swallowed by the empty catch.
						for (int i = 0; i < 5; i++)
							info.star[i].SetActive(false);
						for (int i = 0; i < card.Rarity; i++)
							info.star[i].SetActive(true);
						info.frame.sprite = info.frames[card.Rarity - 1];
					}
					catch
					{

					}

					// The content height is the description's preferred height plus 100, and the
					// description is then placed 80 units below its anchor.
					info.content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, info.describe.preferredHeight + 100);
					info.describe.transform.position = info.content.transform.position;
					info.describe.rectTransform.anchoredPosition = new Vector2(0, -80);

					info.gameObject.SetActive(true);

					Graphic[] _bitmaps = info.trans.GetComponentsInChildren<Graphic>();

					foreach (var x in _bitmaps)
					{
						// Alpha snaps to 0 before fading to 1 over 0.7 s, so each show starts
						// fully transparent even if a fade-out stopped partway.
						x.CrossFadeAlpha(0, 0, true);
						x.CrossFadeAlpha(1, .7f, true);
					}
				}

			}
			catch (Exception E)
			{
				Q.print("######显示详细信息时出现了错误######");
				try
				{
					string II = string.Empty;
					II += "目标" + card + "\n";
					Q.print(II);
				}
				catch
				{
					Q.print("获取错误信息失败");
				}
				Q.print(E);
			}


			yield return null;

		}

		public static void Reload()
        {
			if(info!=null)
            {
				Destroy(info.gameObject);

				info = null;
            }
        }

		void Reset()
		{
			content.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
			content.anchoredPosition3D = Vector3.zero;
			describe.text = string.Empty;
			describe.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero; 
		}
		public static void Hide()
		{
		    if(info==null)
				return;
			if (showing)
			{
				// showing is cleared at once, so a Show during the fade can cancel this coroutine.
				info.fading = info.StartCoroutine(info.CrossFadeOut());
				showing = false;
				info.Reset();
			}
		}

		IEnumerator CrossFadeOut()
		{ 
			Graphic[] _bitmaps = trans.GetComponentsInChildren<Graphic>();

			foreach (var x in _bitmaps)
			{
				x.CrossFadeAlpha(1, 0, true);
				x.CrossFadeAlpha(0, .7f, true);
			}

			// The one-second real-time wait outlasts the 0.7 s fade and still runs when the time
			// scale is zero.
			yield return new WaitForSecondsRealtime(1f);
			showing = false;
		
			info.gameObject.SetActive(false);
		}

		/// <summary>
		/// 注意:
		/// 1. 窗已经展示才会隐藏,
		/// 2. 具体隐藏过程中是计时进行的
		/// </summary>
		public void HideInfo()
		{
			Hide();
		}

		public void Explain_Term(string id, string text, int index)
		{

			TutorialHolder.Current.Show(text + "_keyword", text);
		}
	}
}

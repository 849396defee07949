/*
 * Shows a hero portrait in the deck creator. ChargeHero loads the sprite named by pk_hero from an
 * asset bundle, puts the Image inside cage at its origin with unit scale, and then sets Loaded.
 */
using System;
using CustomPrint;
using UnityEngine;
using UnityEngine.UI;

namespace Dordaria.DeckCreator
{
	public class DeckHeroRoot : MonoBehaviour
	{
		[HideInInspector]
		public string pk_hero;

		public RectTransform self;

		[SerializeField]
		Image hero;

		DeckCreatorVer1 dc;

		[SerializeField]
		RectTransform cage;

		public DeckCreatorVer1 Dc { get { return dc; } set { dc = value; } }

		Vector2 clickpos = Vector2.zero;

		Camera cam;

		public Camera Cam { get { return cam; } set { cam = value; } }

		bool moved=false;
		int cpt = 0;
		bool Loaded=false;
		void Start()
		{
		}

		void ChargeHero()
		{

			// With the Loaded guard, repeated calls do nothing, so the sprite is instantiated at
			// most once per component.
			if (Loaded)
				return;

			Q.print(pk_hero);

			hero.sprite = Instantiate(AssetBundleLoader.Current.LoadAsset<Sprite>("hero/heroimg", pk_hero, false));

			hero.transform.SetParent(cage);

			hero.transform.localPosition = Vector3.zero;

			hero.transform.localScale = Vector3.one;

			Loaded = true;
		}

		void OnBecameVisible()
		{
		}
		void OnBecameInvisible()
		{
		}


	}
}

/*
 * Drives the deck-choice screen. AskDeck disables every button and asks the database for the
 * player's decks. ReceiveDeck then labels one button per deck with its name and asynchronously
 * loaded hero cover, turns the next button into "create new deck", and disables the rest.
 * Selectdeck stores the chosen index globally, and LoadScene uses it to pick the game scene or the
 * deck creator.
 */
namespace Dordaria.Other {
	using System;
	using System.Collections.Generic;
	using Dordaria.Core;
	using Dordaria.Struct;
	using Fungus;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	public class Deckselector : MonoBehaviour {
		public string scenename;
		public Scenemanager sm;
		public Button start;
		public Button[] buttonlist;

		public void AskDeck() {
			this.start.interactable = false;
			foreach(var i in this.buttonlist) {
				i.interactable = false;
			}

			LoadingManager.Loading("读取卡组");
			StartCoroutine(GlobalConstants.DataBase.StartGetAllDeck(this.ReceiveDeck));
		}

		/// <summary>
		/// On error the handler returns early, leaving all buttons disabled. Any exception inside
		/// the loop is caught and ignored, after which start is re-enabled anyway.
		/// </summary>
		public void ReceiveDeck(List<GameDeckInfo> decks, string error) {
			if(error != null) {
				this.sm.UnknownError(error);
				return;
			}

			LoadingManager.Loadfinish("读取卡组");
			try {
				var length = decks.Count;
				for(var t = 0; t < buttonlist.Length; t++) {
					// Example with 2 decks and 5 buttons: buttons 0 and 1 show decks, button 2
					// offers a new deck, and buttons 3 and 4 are disabled.
					if(t > length) {
						buttonlist[t].interactable = false;
					}
					else if(t == length) {
						buttonlist[t].interactable = true;
						buttonlist[t].transform.Find("Text").GetComponent<TextMeshProUGUI>().text = "创建新卡组";
					}
					else {
						this.buttonlist[t].interactable = true;
						// Captures a per-iteration copy for the async callback. Otherwise each
						// callback would see t after the loop ended, equal to buttonlist.Length.
						var index = t;
						AssetBundleLoader.Current.LoadAssetAsync<GameObject>($"hero/deck_cover{Card.ImageVersion}", decks[t].pk_hero, false, s => {
							if(s != null) {
								var content = this.buttonlist[index].transform.Find("content");
								// Unparents any earlier cover before the new one is instantiated
								// under content.
								content.DetachChildren();
								Instantiate(s, content);
							}
						});
						buttonlist[t].transform.Find("Text").GetComponent<TextMeshProUGUI>().text = decks[t].deck_name;
					}
				}
			} catch {}

			this.start.interactable = true;
		}

		public void Selectdeck(int n) {
			GlobalConstants.current_selected_deck_num = n;
		}

		public void LoadScene() {
			// Compares against the global PlayerDecks list, not the decks passed to ReceiveDeck.
			if(GlobalConstants.current_selected_deck_num >= GlobalConstants.PlayerDecks.Count) {
				this.sm.TosceneS("DeckCreatorVer1");
			}
			else this.sm.TosceneS(this.scenename);
		}

		public void BackToMain() {
			this.sm.TosceneS("mainscene");
		}
	}
}

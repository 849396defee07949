/*
 * Deck record whose card list is always kept at 30 entries once set through CardKey, trimming
 * extras or padding with the filler key "n".
 */
namespace Dordaria.Struct {
	using System.Collections.Generic;
	using Core;
	using NetCommunication;
	using UnityEngine;
	using UnityEngine.Networking;

	public struct GameDeckInfo {
		public int          pk_deck;
		public string       pk_hero;
		public string       deck_name;
		private List<string> deck;
		public PieceTag tag;

		public override string ToString() {
			var t  = this.deck_name + " ";
			foreach(var i in this.deck) {
				t += i + " ";
			}

			return t;
		}

		/// <summary>
		/// The getter returns a new list each time. The setter keeps and trims or pads the caller's
		/// own list in place, so 6 keys become those 6 plus 24 "n".
		/// </summary>
		public List<string> CardKey {
			get => new List<string>(this.deck);
			set {
				this.deck = value;
				while(this.deck.Count > 30) {
					this.deck.RemoveAt(30);
				}

				while(this.deck.Count < 30) {
					this.deck.Add("n");
				}
			}
		}
	}
}

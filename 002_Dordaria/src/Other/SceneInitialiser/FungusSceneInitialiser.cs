/*
 * Prepares a Fungus story scene. It hides the skip button and builds lower-cased bundle paths for
 * each requested character and background. It then loads them all through AssetBundleLoader, and
 * only when loading finishes does it send "start" to the first flowchart and reveal the skip
 * button.
 */
namespace Dordaria.Other.SceneInitialiser {
	using System.Collections.Generic;
	using Core;
	using global::Fungus;
	using UnityEngine;
	using UnityEngine.UI;

	public class FungusSceneInitialiser : MonoBehaviour
	{
		public Flowchart FirstFlowChat;
		public Button	 skip_button;
		public List<string> character_request = new List<string>();
		public List<string> BG_request        = new List<string>();

		private void Start() {
			this.skip_button.gameObject.SetActive(false);
			var list = new List<string>();
			foreach(var i in character_request) {
				list.Add($"fungus/character/{i.ToLower()}");
			}

			foreach(var i in BG_request) {
				list.Add($"fungus/bg/{i.ToLower()}");
			}

			StartCoroutine(
				AssetBundleLoader.Current.LoadBundles(
					list,
					() => {
						this.FirstFlowChat.SendFungusMessage("start");
						skip_button.gameObject.SetActive(true);
					}
				)
			);
		}
	}
}

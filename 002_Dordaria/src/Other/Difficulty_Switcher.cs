/*
 * Shows and cycles the saved AI difficulty on a button. Awake writes the localized label for the
 * current setting into the text field. Switch_Difficulty advances the setting, saves it, and calls
 * Awake again to refresh the label.
 */
namespace Dordaria.Other {
	using Core;
	using Multiple_Language_Support;
	using Struct;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class Difficulty_Switcher: MonoBehaviour {
		[SerializeField]
		private TextMeshProUGUI text;

		private void Awake() {
			// The first PlayerSetting access in a session also loads the stored settings.
			var t_mode = GlobalConstants.PlayerSetting;
			switch(t_mode.Difficulty) {
				case Difficulty.Easy:
					this.text.text = new Multiple_Language_String("简单", "Easy", "Facile", "イ一ジ一").Value;
				break;
				case Difficulty.Normal:
					this.text.text = new Multiple_Language_String("普通", "Normal", "Normal", "ノ一マル").Value;
				break;
				case Difficulty.Hard:
					this.text.text = new Multiple_Language_String("困难", "Hard", "Difficile", "ハ一ド").Value;
				break;
				case Difficulty.Lunatic:
					this.text.text = new Multiple_Language_String("疯狂", "Lunatic", "Lunatique", "ルナティック").Value;
				break;
				default:
				break;
			}
			CustomPrint.Q.print($"当前AI难度为{this.text.text}", CustomPrint.Q.PrintType.debug);
		}

		/// <summary>
		/// Lunatic wraps to Easy, and any other value steps to the next underlying enum value.
		/// Because Setting is a struct, the edited copy must be assigned back so that it is saved.
		/// </summary>
		public void Switch_Difficulty() {
			var t_mode = GlobalConstants.PlayerSetting;
			if (t_mode.Difficulty == Difficulty.Lunatic) {
				t_mode.Difficulty = Difficulty.Easy;
			}
			else {
				t_mode.Difficulty += 1;
			}
			GlobalConstants.PlayerSetting = t_mode;
			this.Awake();
		}
	}
}

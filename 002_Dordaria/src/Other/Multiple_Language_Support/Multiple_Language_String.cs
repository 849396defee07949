/*
 * Holds one string per language and returns the one for the player's current language setting.
 * Reading Value goes through PlayerSetting, so stored settings are loaded first if needed.
 */
namespace Dordaria.Other.Multiple_Language_Support {
	using System;
	using System.Collections.Generic;
	using Core;

	[System.Serializable]
	public class Multiple_Language_String {
		[UnityEngine.SerializeField]
		private Dictionary<GlobalConstants.LanguageSetting, string> dict;

		public string Value {
			get {
				try {
					if(dict == null) dict = new Dictionary<GlobalConstants.LanguageSetting, string>();
					// A missing language key throws, and the catch turns that into an empty
					// string.
					return this.dict[GlobalConstants.PlayerSetting.language];
				} catch {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Arguments run cn, en, fr, jp, which differs from the enum's CN, EN, JP, FR order.
		/// Callers must pass French third.
		/// </summary>
		public Multiple_Language_String(string cn = "", string en = "", string fr = "", string jp = "") {
			this.dict = new Dictionary<GlobalConstants.LanguageSetting, string> {
				{ GlobalConstants.LanguageSetting.CN, cn },
				{ GlobalConstants.LanguageSetting.EN, en },
				{ GlobalConstants.LanguageSetting.FR, fr },
				{ GlobalConstants.LanguageSetting.JP, jp },
			};
		}
	}
}

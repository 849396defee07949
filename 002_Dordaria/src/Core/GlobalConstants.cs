/*
 * Holds the game's global static state. It picks the server URL and keeps the default player
 * profile, decks and owned cards. It lazily loads and caches the card database asset and shader
 * materials. It keeps player settings, stored as JSON in PlayerPrefs, and card and hero id/name
 * tables whose reverse lookups are built on first use. A scene instance's Awake subscribes a
 * handler to Unity's log stream. The handler appends warnings and errors to a shared list, and for
 * errors that pass a filter it shows a fatal-error popup and, when not in local mode, sends a bug
 * report.
 */
namespace Dordaria.Core {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using BetaOnly;
	using LitJson;
	using NetCommunication;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Struct;
	public class GlobalConstants : MonoBehaviour {
		public const float DisplaySpeed = 0.008333334f;
		public const string ServerAddress = "http://203.0.113.10:8080";
		public const string version = "1.1.0.7";
		/// <summary>
		/// Read-only accessor over the version constant.
		/// </summary>
		public static string Version => version;
		/// <summary>
		/// The server API. The file LocalServer in the working folder, like AssetBundleLoader's
		/// LocalABLoader, points it at the address the file holds (e.g. http://127.0.0.1:8080).
		/// </summary>
		public static string db_url => System.IO.File.Exists("LocalServer") ? System.IO.File.ReadAllText("LocalServer").Trim() : ServerAddress;
		public static bool debug = false;
		public static bool shuffle = false;

		/// <summary>
		/// Shared across all instances and scenes. Warnings add the message plus a blank line;
		/// errors and exceptions also add the stack trace.
		/// </summary>
		public static List<string> log = new List<string>();
		/// <summary>
		/// Static, so after the first GlobalConstants instance subscribes, instances created in
		/// later scenes do not add a second subscription.
		/// </summary>
		static bool RegisterLogHandlerDone = false;
		public static string nextscene = "mainscene";

		/// <summary>
		/// Subscribes only while the static flag is false, then sets it. The handler stays bound to
		/// the first instance that ran Awake.
		/// </summary>
		private void RegisterLogHandler() {
			if(!RegisterLogHandlerDone) {
				CustomPrint.Q.print("初始化Log查看器", CustomPrint.Q.PrintType.debug);
				Application.logMessageReceived += this.Handler;
			}

			GlobalConstants.RegisterLogHandlerDone = true;
		}

		/// <summary>
		/// Ordinary Log and Assert messages fall through the switch and are not recorded. Errors
		/// and exceptions are always recorded. Only those not matched by the filter below open the
		/// Fatal Error prefab, with its "Error Text" child set to message plus stack trace.
		/// </summary>
		public void Handler(string condition, string stackTrace, LogType type) {
			switch(type) {
				case LogType.Warning:
					log.Add(condition + "\n\n");
					break;
				case LogType.Error:
				case LogType.Exception: {
					log.Add(condition + "\n" + stackTrace + "\n\n");
					// Filtered messages are still in log but produce no popup and no bug report:
					// two exact texts and one substring reporting an unloaded scene or asset
					// bundle.
					var t_filter = false;
					t_filter |= condition == "Game_Over: Game Over";
					t_filter |= condition == "ArgumentException: Type cannot be null.";
					t_filter |= condition.Contains("couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
					if(!t_filter) {
						Instantiate(GlobalConstants.FatalError).transform.FindChildByRecursive("Error Text").GetComponent<UnityEngine.UI.Text>().text = condition + "\n" + stackTrace;
						if(!GlobalConstants.LocalMode) {
							// The report is prefixed with the player's pk_user from PlayerInfo.
							// The coroutine runs on whatever MonoBehaviour FindObjectOfType
							// returns, and the server's reply string is printed through the
							// callback.
							FindObjectOfType<MonoBehaviour>().StartCoroutine(GlobalConstants.DataBase.BugReport("pk_user" + "   " + GlobalConstants.PlayerInfo.pk_user + "   " + condition + "   \n" + stackTrace, s => CustomPrint.Q.print(s, CustomPrint.Q.PrintType.log)));
						}
					}
				}
					break;
			}
		}

		/// <summary>
		/// Awake runs before Start, so log capture begins as early as this component's lifecycle
		/// allows.
		/// </summary>
		private void Awake() {
			this.RegisterLogHandler();
		}

		void Start() {}

		void Update() {}

		/// <summary>
		/// Loaded from Resources on first access and cached in the private field. A null load
		/// result is not cached, so the load is tried again on the next access.
		/// </summary>
		public static Database DataBase {
			get {
				if(GlobalConstants.dataBase == null) {
					GlobalConstants.dataBase = Resources.Load<Database>("database cardbuild");
				}

				return GlobalConstants.dataBase;
			}
		}

		/// <summary>
		/// Returns the loaded material asset itself, shared by every caller.
		/// </summary>
		public static Material MonoColor {
			get {
				if(GlobalConstants.monoColor == null) {
					GlobalConstants.monoColor = Resources.Load<Material>("ShaderMaterial/MonoColor");
				}

				return GlobalConstants.monoColor;
			}
		}

		public static Material NormalSprite {
			get {
				if(GlobalConstants.normalSprite == null) {
					GlobalConstants.normalSprite = Resources.Load<Material>("ShaderMaterial/NormalSprite");
				}

				return GlobalConstants.normalSprite;
			}
		}

		/// <summary>
		/// Unlike MonoColor and NormalSprite, BlendOut and BlendIn hand out an instantiated copy,
		/// so property changes made by callers affect the copy and not the loaded asset.
		/// </summary>
		public static Material BlendOut {
			get {
				if(GlobalConstants.blendOut == null) {
				    blendOut = Instantiate(Resources.Load<Material>("ShaderMaterial/BlendOut"));
				}

				return GlobalConstants.blendOut;
			}
		}

		public static Material BlendIn {
			get {
				if(GlobalConstants.blendIn == null) {
					GlobalConstants.blendIn = Instantiate(Resources.Load<Material>("ShaderMaterial/BlendIn"));
				}

				return GlobalConstants.blendIn;
			}
		}

		/// <summary>
		/// Looked up in the "standard" bundle on every access; nothing is cached here.
		/// </summary>
		public static GameObject FatalError => AssetBundleLoader.Current.LoadAsset<GameObject>("standard", "Fatal Error", false);

		public static GridDebuger GridCheater => AssetBundleLoader.Current.LoadAsset<GridDebuger>("standard", "GridCheater", true);

		/// <summary>
		/// Default profile used until other code assigns one. Handler reads pk_user from it for bug
		/// reports, so -1 is what gets reported if it is never changed.
		/// </summary>
		public static PlayerMainInfo PlayerInfo= new PlayerMainInfo() {
											user_id         = "测试",
											password        = "test",
											name            = "PlayerID",
											gold            = 0,
											salt            = "0",
											win_streak      = 0,
											rank            = 0,
											chapter         = "0",
											isinbattle      = false,
											pk_user         = -1,
											dust         = 0,
										};
		public static string access_token = string.Empty;

		/// <summary>
		/// The CardKey setter pads this default deck: 6 keys plus 24 "n" entries make 30.
		/// </summary>
		public static List<GameDeckInfo> PlayerDecks = new List<GameDeckInfo> {new GameDeckInfo { deck_name = "testdeck", pk_hero = "Freya", CardKey = new List<string> { "p001", "p002", "p003", "p004", "p005", "p006" }, pk_deck = 0 }};

		public static List<string> PlayerCards = new List<string> {"p001", "p001", "p001", "p002", "p002", "p002"};

		public static PlayerUnlockInfo PlayerUnlock = new PlayerUnlockInfo { unlocked = new List<string>() };

		/// <summary>
		/// Set by Deckselector.Selectdeck. A value equal to or above PlayerDecks.Count makes
		/// Deckselector.LoadScene open the deck creator instead of the game scene.
		/// </summary>
		public static int current_selected_deck_num = 0;

		/// <summary>
		/// While true, Handler skips the server bug report but still shows the popup.
		/// </summary>
		public static bool LocalMode = true;

		private static Database dataBase;
		private static Material monoColor;
		private static Material normalSprite;
		private static Material blendOut;
		private static Material blendIn;
		/// <summary>
		/// False until the PlayerSetting getter first runs ReadSetting.
		/// </summary>
		private static bool IsSet           = false;
		/// <summary>
		/// Defaults used when PlayerPrefs holds no "Setting" key. Resolution must stay in
		/// "width*height" form because WriteSetting splits it on '*' and parses both parts.
		/// </summary>
		private static Setting playerSetting = new Setting {SkipTutorial = false, ShowUIhelper = true, InfoStyle = "02", UiStyle = "2", FrameStyle = "2", Resolution = "459*816", language = LanguageSetting.CN, Difficulty = Difficulty.Normal, match_type = "fun"};

		/// <summary>
		/// Serialized with LitJson into PlayerPrefs. ToString lists every field except match_type.
		/// </summary>
		[System.Serializable]
		public struct Setting {
			public string Resolution;
			public string UiStyle;
			public string FrameStyle;
			public string InfoStyle;
			public bool   SkipTutorial;
			public bool   ShowUIhelper;
			public LanguageSetting language;
			public Difficulty      Difficulty;
			public string          match_type;

			public override string ToString() {
				return $"Resolution={Resolution}" + $"\nUiStyle={UiStyle}" + $"\nFrameStyle={FrameStyle}" + $"\nInfoStyle={InfoStyle}" + $"\nSkipTutorial={SkipTutorial}" + $"\nShowUIhelper={ShowUIhelper}" + $"\nlanguage={language}" + $"\nDifficulty={Difficulty}" + "\n";
			}
		}

		/// <summary>
		/// The first get loads from PlayerPrefs. Because Setting is a struct, callers get a copy.
		/// Edits must be assigned back through the setter, which saves the value and reapplies the
		/// resolution.
		/// </summary>
		public static Setting PlayerSetting {
			get {
				if(!GlobalConstants.IsSet) {
					GlobalConstants.ReadSetting();
				}

				GlobalConstants.IsSet = true;
				return GlobalConstants.playerSetting;
			}
			set {
				GlobalConstants.playerSetting = value;
				GlobalConstants.WriteSetting();
			}
		}

		/// <summary>
		/// Writes the backing field directly, so nothing is saved. If settings have not been read
		/// yet, the first PlayerSetting read replaces this value with the stored copy whenever a
		/// "Setting" key exists.
		/// </summary>
		public void SetSkiptutorial(bool @bool) {
			GlobalConstants.playerSetting.SkipTutorial = @bool;
		}

		/// <summary>
		/// Declared order is CN, EN, JP, FR, while Multiple_Language_String's constructor takes cn,
		/// en, fr, jp.
		/// </summary>
		public enum LanguageSetting {
			CN,
			EN,
			JP,
			FR,
		}

		/// <summary>
		/// The getter reads the field without triggering ReadSetting, so before any PlayerSetting
		/// access it returns the default CN. The setter loads stored settings first so that saving
		/// the new language does not overwrite them with defaults.
		/// </summary>
		public static LanguageSetting Language {
			get => GlobalConstants.playerSetting.language;
			set {
				GlobalConstants.playerSetting = GlobalConstants.PlayerSetting;
				GlobalConstants.playerSetting.language = value;
				GlobalConstants.WriteSetting();
			}
		}

		/// <summary>
		/// Reloads the info board, then applies the resolution windowed. For example, "459*816"
		/// gives 459 by 816. A malformed resolution makes int.Parse throw before the JSON is
		/// written, so nothing is saved.
		/// </summary>
		private static void WriteSetting() {
			CustomPrint.Q.print("保存玩家设置", CustomPrint.Q.PrintType.debug);
			Other.Infoboard.Reload();
			var t_para = playerSetting.Resolution.Split('*');
			Screen.SetResolution(int.Parse(t_para[0]),int.Parse(t_para[1]),false);
			PlayerPrefs.SetString("Setting",JsonMapper.ToJson(playerSetting));
		}

		/// <summary>
		/// Stored JSON replaces the defaults as a whole. String fields missing from it come back
		/// null, and four of them are reset to their default strings.
		/// </summary>
		private static void ReadSetting() {
			CustomPrint.Q.print("读取玩家设置", CustomPrint.Q.PrintType.debug);
			if(PlayerPrefs.HasKey("Setting")) {
				playerSetting = JsonMapper.ToObject<Setting>(PlayerPrefs.GetString("Setting"));
			}

			if(GlobalConstants.playerSetting.InfoStyle == null) {
				CustomPrint.Q.print(string.Empty, CustomPrint.Q.PrintType.debug);
				GlobalConstants.playerSetting.InfoStyle = "02";
			}

			if(GlobalConstants.playerSetting.UiStyle == null) {
				GlobalConstants.playerSetting.UiStyle = "2";
			}

			if(GlobalConstants.playerSetting.FrameStyle == null) {
				GlobalConstants.playerSetting.FrameStyle= "2";
			}

			if(GlobalConstants.playerSetting.match_type == null) {
				GlobalConstants.playerSetting.match_type = "fun";
			}
		}

		/// <summary>
		/// A plain coroutine, so the caller must start it with StartCoroutine on an active
		/// MonoBehaviour. The wait uses scaled time.
		/// </summary>
		public static IEnumerator DelayDestroy(GameObject obj, float delay) {
			yield return new WaitForSeconds(delay);
			Destroy(obj);
			yield return null;
		}

		/// <summary>
		/// Order and duplicates are kept. For example, ["archer","mage"] becomes ["p002","p003"]. A
		/// name missing from the table throws KeyNotFoundException.
		/// </summary>
		public static List<string> CardNameListToCardIdList(List<string> nl) {
			var t = new List<string>();
			for(var tt = 0; tt < nl.Count; tt++) {
				t.Add(GlobalConstants.CardNameToCardId[nl[tt]]);
			}

			return t;
		}

		/// <summary>
		/// The first access to any of the four table properties builds both reverse maps.
		/// </summary>
		public static Dictionary<string, string> CardIdToCardName {
			get {
				if(!GlobalConstants.dictcharged)
					GlobalConstants.Chargedict();
				return GlobalConstants.cardIdToCardName;
			}
		}

		public static Dictionary<string, string> CardNameToCardId {
			get {
				if(!GlobalConstants.dictcharged)
					GlobalConstants.Chargedict();
				return GlobalConstants.cardNameToCardId;
			}
		}

		public static Dictionary<string, string> HeroIdToHeroName {
			get {
				if(!GlobalConstants.dictcharged)
					GlobalConstants.Chargedict();
				return GlobalConstants.heroIdToHeroName;
			}
		}

		public static Dictionary<string, string> HeroNameToHeroId {
			get {
				if(!GlobalConstants.dictcharged)
					GlobalConstants.Chargedict();
				return GlobalConstants.heroNameToHeroId;
			}
		}

		/// <summary>
		/// Inverts the forward tables with Add, which throws ArgumentException on a repeated key.
		/// Names within each forward table must therefore be unique.
		/// </summary>
		private static void Chargedict() {
			if(!GlobalConstants.dictcharged) {
				foreach(var i in GlobalConstants.cardIdToCardName) {
					GlobalConstants.cardNameToCardId.Add(i.Value, i.Key);
				}

				foreach(var i in GlobalConstants.heroIdToHeroName) {
					GlobalConstants.heroNameToHeroId.Add(i.Value, i.Key);
				}
				GlobalConstants.dictcharged = true;
			}
		}

		/// <summary>
		/// The entry "n" is the filler key that GameDeckInfo.CardKey pads decks with.
		/// </summary>
		private static Dictionary<string, string> cardIdToCardName = new Dictionary<string, string> {
			{ "n", "na" },
			{ "p001", "soldier" },
			{ "p002", "archer" },
			{ "p003", "mage" },
			{ "p004", "priest" },
			{ "p005", "lancer" },
			{ "p006", "thundercontroller" },
			{ "p007", "shielder" },
			{ "p008", "thief" },
			{ "p009", "sneaker" },
			{ "p010", "dribbler" },
			{ "p011", "lycan_assaulter" },
			{ "p012", "light_lancer" },
			{ "p013", "long_archer" },
			{ "p014", "troll" },
			{ "p015", "scholar" },
			{ "p016", "silent_warrior" },
			{ "p017", "militia" },
			{ "p018", "golem" },
			{ "p019", "Esther" },
			{ "p020", "warg" },
			{ "p021", "sentry_doll" },
			{ "p022", "elf_wispers" },
			{ "p023", "tea_party_fairy" },
			{ "p024", "timber_great_bear" },
			{ "p025", "devout_believer" },
			{ "p026", "dark_elf" },
			{ "p027", "warg2" },
			{ "p028", "skeletal_dragon" },
			{ "p029", "ghoul" },
			{ "p030", "frozen_lich" },
			{ "p031", "skeleton" },
			{ "p032", "banebow" },
			{ "p033", "death_knight" },
			{ "p034", "spectre" },
			{ "p035", "necrophage_giant" },
			{ "p036", "dark_dragoon" },
			{ "p037", "marshal" },
			{ "p038", "royal_guard" },
			{ "p039", "dragon_lancer" },
			{ "p040", "royal_warrior" },
			{ "p041", "naga_myrmidon" },
			{ "p042", "sea_serpent" },
			{ "p043", "blaze_wizard" },
			{ "p044", "enforcer" },
			{ "p045", "vampire_bat" },
			{ "p046", "storm_bringer" },
			{ "p047", "dullahan" },
			{ "p048", "Gabriel" },
			{ "p049", "Mikal" },
			{ "p050", "Israfel" },
			{ "p051", "nameless_seraphim" },
			{ "p052", "guardian_angel" },
			{ "p053", "healing_angel" },
			{ "p054", "missionary" },
			{ "p055", "madness_believer" },
			{ "p056", "Ibris" },
			{ "p057", "Lucifer" },
			{ "p058", "lava_giant" },
			{ "p059", "mischievous_spirit" },
			{ "p060", "fairy_fighter" },
			{ "p061", "nixer" },
			{ "p062", "undine" },
			{ "p063", "titan" },
			{ "p064", "hecatoncheir" },
			{ "p065", "junior_angel" },
			{ "p066", "undead_executioner" },
			{ "p067", "cerberus" },
			{ "p068", "Phoenix" },
			{ "p069", "recruit" },
			{ "p070", "illusionary_dragon" },
			{ "p071", "illusion" },
			{ "p072", "dark_gryphon_rider" },
			{ "p073", "little_succubus" },
			{ "p074", "ancient_librarian" },
			{ "p075", "elfish_ranger" },
			{ "p076", "grim_reaper" },
			{ "p077", "apprentice_magician" },
			{ "p078", "nightmare" },
			{ "p079", "dark_knight" },
			{ "p080", "drake_assassin" },
			{ "p081", "fire_fairy" },
			{ "p082", "aarakocra_executor" },
			{ "p083", "water_elemental" },
			{ "p084", "split_slime" },
			{ "p085", "drake_blader" },
			{ "p086", "pinion_scout" },
			{ "p087", "heaven_peacekeeper" },
			{ "p088", "fire_ahriman" },
			{ "p089", "aarakocra_predator" },
			{ "p090", "magic_academy_president" },
			{ "p091", "swamp_queen" },
			{ "p092", "drake_huntress" },
			{ "p093", "gargoyle" },
			{ "p094", "frantic_merchants" },
			{ "p095", "grim_angel" },
			{ "p096", "earth_elemental" },
			{ "p097", "drake_executor" },
			{ "p098", "fencing_instructor" },
			{ "p099", "merchants" },
			{ "p100", "blacksmith" },
			{ "p101", "berserker" },
			{ "p102", "gladiator" },
			{ "p103", "assassination_unit" },
			{ "p104", "frontline_medic" },
			{ "p105", "infiltration_unit" },
			{ "p106", "engineer" },
			{ "p107", "alicia" },
			{ "p108", "pumpkin_scarecrow" },
			{ "p109", "cursed_mail" },
			{ "p110", "frozen_wizard" },
			{ "p111", "normal_maid" },
			{ "p112", "rookie_maid" },
			{ "p113", "white_knight" },
			{ "p114", "kingdom_troop" },
			{ "p115", "pegasus_knight" },
			{ "p116", "guider_of_the_abyss" },
			{ "p117", "ice_witch" },
			{ "p118", "lightning_witch" },
			{ "p119", "bull_soldier" },
			{ "p120", "elite_skeleton" },
			{ "p121", "bloodthirsty_boar" },
			{ "p122", "Hades" },
			{ "p123", "little_devil" },
			{ "p124", "kingdom_counsellor" },
			{ "p125", "deviant_slime" },
			{ "p126", "mummy" },
			{ "p127", "winged_doll" },
			{ "p128", "immortal_dead" },
			{ "p129", "corpse_knitner" },
			{ "p130", "lurking_unit" },
			{ "p131", "hymn_choir" },
			{ "p132", "lieutenant_commander" },
			{ "p133", "blessing_angel" },
			{ "p134", "military_camp" },
			{ "p135", "copy_doll" },
			{ "p136", "antlion" },
			{ "s001", "fireball" },
			{ "s002", "fire_storm" },
			{ "s003", "chain_lightening" },
			{ "s005", "consume_soul" },
			{ "s008", "decrease_agility" },
			{ "s009", "shielding" },
			{ "s011", "army_of_the_dead" },
			{ "s012", "reverse_improvement" },
			{ "s015", "meteor" },
			{ "s016", "gather_force" },
			{ "s017", "ace_killer" },
			{ "s020", "reversed_blade" },
			{ "s021", "poisoned_arrow" },
			{ "s023", "mind_control" },
			{ "s024", "retreat" },
			{ "s025", "mirror" },
			{ "s026", "encircle" },
			{ "s028", "miracle_trial" },
			{ "s037", "assassinate" },
			{ "s040", "conscript" },
			{ "s041", "incite" },
			{ "s049", "detain" },
			{ "s050", "army_of_the_doll" },
		};

		/// <summary>
		/// Empty until Chargedict fills it from cardIdToCardName.
		/// </summary>
		private static Dictionary<string, string> cardNameToCardId = new Dictionary<string, string>();

		/// <summary>
		/// Hero ids h000 to h007 mapped to display names.
		/// </summary>
		private static Dictionary<string, string> heroIdToHeroName = new Dictionary<string, string> {
			{ "h000", "nohero" },
			{ "h001", "Alicia" },
			{ "h002", "Freya" },
			{ "h003", "Lotiel" },
			{ "h004", "Willamette" },
			{ "h005", "Gurland" },
			{ "h006", "Mirim" },
			{ "h007", "Yunis" },
		};

		/// <summary>
		/// Empty until Chargedict fills it from heroIdToHeroName.
		/// </summary>
		private static Dictionary<string, string> heroNameToHeroId = new Dictionary<string, string>();
		/// <summary>
		/// Set only after both reverse maps are fully filled.
		/// </summary>
		private static bool dictcharged                            = false;
	}
}

/*
 * Loads tab-separated translation tables, one per Category, and looks strings up by their English
 * text through static calls on the single Instance. Awake sets Instance, records the device locale
 * and picks the language: detected from the locale on the first run, then read back from
 * PlayerPrefs. It then creates one table per Category in enum order, parses the Game table, and
 * either parses the bundled Videos file or downloads it in a coroutine. Each stored row is indexed
 * by Languages ordinal, so the column order of the files must match the enum order. The
 * translation lookups go through Instance, so Awake must have run before they are called.
 */
using System;
using MadLevelManager;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LocManager : MonoBehaviour {

	private const string PlayerPrefsKey = "CurrentLanguage";
	public TextAsset localisedTextCSV;
	[SerializeField]
	private Languages DefaultLanguage = Languages.English;

	[Header("Category: Videos")]
	public TextAsset videoCategoryCSV;
	public string videoCategoryURL;
	public bool useLocalVideoCategoryCSV;

	/// <summary>
	/// Set in Awake; TranslationAvailable, Translate and TranslatedLanguageName dereference it with
	/// no null check, while the locale helpers at the end fall back to US defaults when it is null.
	/// </summary>
	public static LocManager Instance;	

	public enum Category{Game, Videos};
	/// <summary>
	/// Indexed by (int)Category; Awake adds one table per enum value in order, so Game sits at 0
	/// and Videos at 1.
	/// </summary>
	public List<StringTable> stringTables = new List<StringTable>();

	/// <summary>
	/// textOrdered keeps rows in file order; text maps each row's key (entry 0) to that same array.
	/// isLoaded turns true only at the end of a parse.
	/// </summary>
	public class StringTable {
		public List<string[]> textOrdered;
		public Dictionary<string, string[]> text;
		public bool isLoaded = false;
	}

	/// <summary>
	/// Ordinals double as column indexes into each parsed row and as the values saved in
	/// PlayerPrefs, so inserting or reordering members shifts both the columns read and the stored
	/// selections.
	/// </summary>
	public enum Languages {
		English,
		Spanish_LatinAmerican,
		Spanish,
		Portugese,
		French,
		German,
		Danish,
		Dutch,
		Italian,
		Belgian_Flemish,
		Belgian_French,
		Russian,
		Korean,
		Chinese_Simplified,
		Chinese_Traditional_HK,
		Chinese_Traditional_TW,
		Japanese,
	};

	public Languages CurrentLanguage { get; private set; }
	
	public string languageCode { get; private set; }
	public string regionCode { get; private set; }

	void Awake () {		
		Instance = this;

		languageCode = PreciseLocale.GetLanguageID();
		// Stored lowercased, which is why IsRegionUS compares ignoring case.
		regionCode = PreciseLocale.GetRegion().ToLower(); 

		// used to auto-detect language (run one time then let player choose)
		if (PlayerPrefs.GetInt("auto_detect_language", 1) == 1) {
			// SetLanguage saves the detected language, so once the flag is cleared later launches
			// restore it from PlayerPrefs unless the player picks another.
			SetLanguage(ParseRegionCode(languageCode));
			PlayerPrefs.SetInt("auto_detect_language", 0);
		}
		else {
			// load last session
			SetLanguage((Languages)PlayerPrefs.GetInt(PlayerPrefsKey, (int)DefaultLanguage));
		}
		
		// --- 
		// build string tables
		// ----
		
		// create the data tables
		int size = System.Enum.GetValues(typeof(Category)).Length;
		for (int i = 0; i < size; i ++) {
			stringTables.Add(new StringTable());
		}

		// load & parse main game text
        ParseStringDatabase(localisedTextCSV.text, Category.Game);
		
		// load & parse category data
		if (useLocalVideoCategoryCSV) {
			ParseStringDatabase(videoCategoryCSV.text, Category.Videos);
		}
		else {
			// Until the download finishes, or if it fails, the Videos table stays unloaded and
			// Translate returns the English text for that category.
			StartCoroutine(DownloadCategoryCSV(videoCategoryURL, Category.Videos));
		}
	}
	IEnumerator DownloadCategoryCSV(string url, Category category) {
		WWW www = new WWW(url);
		yield return www;
		
		// A failed request or an empty body only logs; the table is not touched.
		if (string.IsNullOrEmpty(www.error) == false) {
			Debug.Log("[LocManager] could not retrieve data for category: '" + category + "' at location: '" + url + "' (" + www.error + ")");
		}
		else if (string.IsNullOrEmpty(www.text)) {
			Debug.Log ("[LocManager] could not retrieve data for category: '" + category + "' at location: '" + url + "'");
		}
		else {
			// got alt table, parse it
			ParseStringDatabase(www.text, category);
		}
		www.Dispose();
	}
	private void ParseStringDatabase (string sourceText, Category category) {
		
		// get current table
		StringTable st = stringTables[(int)category];
		
		// start fresh
		st.textOrdered = new List<string[]>();
		st.text = new Dictionary<string, string[]>();
		        
        // Splitting on '\n' alone leaves a '\r' at the end of CRLF lines; the Trim calls below
        // remove it.
        string[] lineArray = sourceText.Split('\n');
		
		int expectedEntries = System.Enum.GetValues(typeof(Languages)).Length;
		// starting at 1 instead of 0 to skip header
		for (int i = 1; i < lineArray.Length; i ++) {
			
			string currentText = lineArray[i];
			if (string.IsNullOrEmpty(currentText.Trim()) == false) {
				
				// trim off tabs too
				string[] items = currentText.Split('\t');
				if (items.Length < expectedEntries + 1) {
					Debug.Log ("LocManager] could not parse: '" + currentText + "'");
					continue;
				}
				
				// trim and strip english first column
				string[] trimmedItems = new string[items.Length-1];
				for (int t = 0; t < trimmedItems.Length; t ++) {
					trimmedItems[t] = items[t+1].Trim();
				}
				
				// duplicate?
				if (st.text.ContainsKey(trimmedItems[0])) {
					continue;
				}
				
				// save
				st.textOrdered.Add(trimmedItems);
				st.text.Add(trimmedItems[0], trimmedItems);
			}
		}
		
		Debug.Log ("[LocManager] loaded category: " + category + " (size: " + st.textOrdered.Count + ")");
		st.isLoaded = true;
	}

	/// <summary>
	/// Sets and persists the choice at once; text already on screen changes only when something
	/// calls Translate again, such as UILocTextLabel.RefreshText.
	/// </summary>
	public void SetLanguage(Languages language) {
		CurrentLanguage = language;
		SaveLanguageSelection();
	}
	public void SaveLanguageSelection() {
		PlayerPrefs.SetInt(PlayerPrefsKey, (int)CurrentLanguage);
		PlayerPrefs.Save();
	}

	// --- MAIN USE ---
	
	public static bool TranslationAvailable(string englishText, Category category = Category.Game) {
		// English counts as available for any text, even before tables load; other languages need
		// a loaded table holding the trimmed key. Only the row's presence is checked, not whether
		// its cell for the current language is filled.
		if (Instance.CurrentLanguage == Languages.English) {
			return true;
		}
		
		StringTable st = Instance.stringTables[(int)category];
		if (st.isLoaded) {
			// know this text?
			string[] item = null;
			if (st.text.TryGetValue(englishText.Trim(), out item)) {
				return true;
			}
		}
		return false;
	}
	public static string Translate(string englishText, Category category = Category.Game) {
		return Translate(englishText, Instance.CurrentLanguage, category);
	}

	/// <summary>
	/// Trims before lookup, so " Play " and "Play" find the same row; englishText must not be null.
	/// Whitespace-only input returns an empty string without a lookup, and a missing key or
	/// unloaded table logs a warning and returns the trimmed English.
	/// </summary>
	public static string Translate(string englishText, Languages targetLanguage, Category category = Category.Game) {
		englishText = englishText.Trim();
		if (string.IsNullOrEmpty(englishText)) {
			return englishText;
		}
			
		StringTable st = Instance.stringTables[(int)category];
		if (st.isLoaded) {
			// know this text?
			string[] item = null;
			if (st.text.TryGetValue(englishText, out item)) {			
				// Languages.English is 0, so asking for English returns entry 0, the key itself.
				return item[(int)targetLanguage];
			}
			// not in data, return english value
			Debug.LogWarning("[LocManager] could not translate: '" + englishText + "'");
			return englishText;
		}
		Debug.LogWarning ("[LocManager] no category info loaded for : '" + englishText + "' (cat: " + category + ")");
		return englishText;
	}

	public static string TranslatedLanguageName(Languages targetLanguage) {		
		// Reads the language names from the first data row of the Game table, one per column in
		// enum order; that table must already hold at least one row.
		return Instance.stringTables[(int)Category.Game].textOrdered[0][(int)targetLanguage];
	}
	
	public static string CurrentLanguageName() {
		return TranslatedLanguageName(Instance.CurrentLanguage);
	}
	
	// used for replacements, etc.
	
	public static string BuildString(string baseTextEnglish, string nameTextEnglish) {
		// translate the base text
		string builtString = Translate(baseTextEnglish, Category.Game);
		
		// translate the name
		string name = Translate(nameTextEnglish, Category.Game);
				
		// Both strings are looked up in the Game table, and every {name} in the translated base
		// text is replaced, so a translation may move the placeholder anywhere.
		return builtString.Replace("{name}", name);
	}
	public static string BuildString(string baseTextEnglish, string nameTextEnglish, int number) {
		// translate the base text
		string builtString = Translate(baseTextEnglish, Category.Game);
		
		// translate the name
		string name = Translate(nameTextEnglish, Category.Game);
				
		return builtString.Replace("{name}", name).Replace("{number}", number.ToString());
	}
	
	public static string BuildString(string baseTextEnglish, int number) {
		// translate the base text
		string builtString = Translate(baseTextEnglish, Category.Game);
		return builtString.Replace("{number}", number.ToString());
	}
	
	public static string BuildString(string baseTextEnglish, float number) {
		// translate the base text
		string builtString = Translate(baseTextEnglish, Category.Game);
		// N1 gives one decimal with the current culture's separators, e.g. 1234.56f becomes
		// "1,234.6" under en-US.
		return builtString.Replace("{number}", number.ToString("N1"));
	}

	public static string StripTrademarks(string baseText) {
		return baseText.Replace("™", string.Empty);
	}
	
	// --- SYSTEM LANGUAGE DETECTION ---
	
	public static Languages ParseRegionCode(string code) {
		// Most codes match by prefix. "zh_HK" and "zh_TW" must match exactly; any other "zh" code is
		// simplified Chinese. Any other code falls back to English.
		if (code.IndexOf("en") == 0) {
			return Languages.English;
		}		
		else if (code.IndexOf("pt") == 0) {
			return Languages.Portugese;
		}
		else if (code.IndexOf("de") == 0) {
			return Languages.German;
		}
		else if (code.IndexOf("da") == 0) {
			return Languages.Danish;
		}
		else if (code.IndexOf("it") == 0) {
			return Languages.Italian;
		}
		else if (code.IndexOf("ru") == 0) {
			return Languages.Russian;
		}		
		else if (code.IndexOf("ko") == 0) {
			return Languages.Korean;
		}
		else if (code == "zh_HK") {
			return Languages.Chinese_Traditional_HK;
		}
		else if (code == "zh_TW") {
			return Languages.Chinese_Traditional_TW;
		}
		else if (code.IndexOf("zh") == 0) {
			return Languages.Chinese_Simplified;
		}
		else if (code == "jp" || code.IndexOf("ja") == 0) {
			return Languages.Japanese;
		}
		else if (code.IndexOf("nl") == 0) {			
			return code == "nl_BE" ? Languages.Belgian_Flemish : Languages.Dutch;
		}
		else if (code.IndexOf("fr") == 0) {
			return code == "fr_BE" ? Languages.Belgian_French : Languages.French;
		}
		else if (code.IndexOf("es") == 0) {			
			// Only the exact "es_ES" gives Spanish; every other "es" code, e.g. "es_MX", gives
			// Spanish_LatinAmerican.
			return code == "es_ES" ? Languages.Spanish : Languages.Spanish_LatinAmerican;
		}
		
		Debug.Log ("[LocManager] could not determine device language: " + code);
		return Languages.English;
	}
	public static bool IsRegionUS() {
		if (Instance != null) {
			return string.Equals(Instance.regionCode, "US", StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}
	/// <summary>
	/// Without an Instance these helpers report "en_US" and "US" as defaults.
	/// </summary>
	public static string LanguageCode() {
		if (Instance != null) {
			return Instance.languageCode;
		}
		return "en_US";
	}
	public static string RegionCode() {
		if (Instance != null) {
			return Instance.regionCode;
		}
		return "US";
	}
}

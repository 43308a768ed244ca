/*
 * Loads interface texts for one language from a comma-separated text asset in Resources and serves
 * them by key. The asset's first row names the language columns. getInstance creates the single
 * instance, fills a separate English table, then loads the device language into the main table,
 * and LoadLanguage can be called again to switch language. Lookups read only the main table, and
 * debug builds fall back to the English table. Listeners on onLanguageChanged are told after each
 * successful load, or when forcedLoadLanguageEvent is called.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class LocalizationManager : ScriptableObject {

    public delegate void LanguageChangedHandler();
    /// <summary>
    /// Raised after a language finishes loading, and by forcedLoadLanguageEvent, so subscribers can
    /// refresh their texts.
    /// </summary>
    public event LanguageChangedHandler onLanguageChanged;

    public SystemLanguage defaultLanguage = SystemLanguage.English;
    public string PathOnResources = "Localization/";
    public string TextFileName = "texts";
    /// <summary>
    /// Every character of this string is a separator, so a text value cannot contain any of them.
    /// </summary>
    public string TextFileSplitter = ",";

    /// <summary>
    /// Shared by both tables: loading English into the fallback table also sets this, so
    /// getLanguageLoaded reports the last language loaded into either table.
    /// </summary>
    private static string currentLanguage;
    /// <summary>
    /// Column index of currentLanguage in the header row, reused for every row that follows.
    /// </summary>
    private static int currentLanguageIndex;
    private static Hashtable textTable;
    private static Hashtable englishTextTable;

    private static LocalizationManager m_instance;
    /// <summary>
    /// Creates the instance lazily on the first call. The English table is filled first. The device
    /// language then loads into the main table even when it is also English, because the main table
    /// is still empty at that point.
    /// </summary>
    public static LocalizationManager getInstance() {
        if (m_instance == null) {
            m_instance = ScriptableObject.CreateInstance<LocalizationManager>();
            m_instance.LoadLanguage(SystemLanguage.English, ref englishTextTable);
            m_instance.LoadLanguage(Application.systemLanguage);
        }
        return m_instance;
    }

    public bool LoadLanguage(SystemLanguage language) {
        return LoadLanguage(language, ref textTable);
    }
    /// <summary>
    /// Parses the whole asset into _textTable for the given language. It skips the work and returns
    /// false when that language is already current and the main table has entries. Returns true
    /// only after reading every row; a missing asset or a missing language column returns false.
    /// </summary>
    public bool LoadLanguage(SystemLanguage language, ref Hashtable _textTable) {
        bool result = false;

        string normalizeLanguage = System.Enum.GetName(typeof(SystemLanguage), language);

        // The emptiness check reads the main table even when _textTable is the English one.
        if (currentLanguage != normalizeLanguage || !hasLanguageLoaded()) {
            
            currentLanguage = normalizeLanguage;

            //Read the text file
            string file = PathOnResources + TextFileName;
            TextAsset textAsset = (TextAsset)Resources.Load(file, typeof(TextAsset));
            if (textAsset == null) {
                Debug.LogError("LocalizationManager.LoadLanguage(" + currentLanguage + "): " + file + " file not found");
                return result;
            }

            if (_textTable == null) {
                _textTable = new Hashtable();
            }
            // Clearing before reading keeps keys from a previously loaded language out of the
            // table.
            _textTable.Clear();
            StringReader reader = new StringReader(textAsset.text);

            //Gets the heads spec languages s[0] es, s[1] en, ...
            string line;
            bool languageExist = false;

            // Finds the header column whose name matches the enum name, ignoring case; for a
            // header "ID,English,Spanish" and Spanish, the index stops at 2.
            if ((line = reader.ReadLine()) != null) {
                string[] headsSpec = line.Split(TextFileSplitter.ToCharArray());
                currentLanguageIndex = 0;
                while (currentLanguageIndex < headsSpec.Length) {
                    if (string.Compare(headsSpec[currentLanguageIndex], currentLanguage, System.StringComparison.OrdinalIgnoreCase) == 0) {
                        languageExist = true;
                        break;
                    }
                    currentLanguageIndex++;
                }
            }

            if (languageExist) {
                //Now reads all the texts in the locate language
                while (true) {
                    string key;
                    string[] subStr;
                    string value;

                    // Read a line
                    string lineStr = reader.ReadLine();
                    // STOP READING IF READ NULL LINE
                    if (lineStr != null) {
                        // split the line
                        subStr = lineStr.Split(TextFileSplitter.ToCharArray());
                        // first is the Text ID
                        key = subStr[0];
                        // Rows with an empty first column, such as blank lines, are ignored.
                        if (!string.IsNullOrEmpty(key)) {
                            // if ID already exists, warn and skip the line
                            if (_textTable.ContainsKey(key)) {
                                // The first row with a key wins; later rows with the same key are
                                // only logged.
                                Debug.LogError("LocalizationManager.LoadLanguage(" + language + "): Duplicated key '" + key + "' on language: " + currentLanguage.ToUpper());
                            } else {
                                // Check if contains all languages
                                if (subStr.Length > currentLanguageIndex) {
                                    // A row shorter than the header, for example "HELLO,Hi" when
                                    // the index is 2, has no value here and is logged instead of
                                    // added.
                                    value = subStr[currentLanguageIndex];
                                    _textTable.Add(key, value);
                                } else {
                                    Debug.LogError(subStr[0] + " key in " + textAsset.name + " has empty value in the selected language" + currentLanguage);
                                }

                            }
                        }
                    } else {
                        // Reaching the end of the asset marks the load as successful.
                        result = true;
                        break;
                    }

                }

                //Send a message to all the observers
                if (onLanguageChanged != null) {
                    onLanguageChanged();
                }
            
            } else {
                Debug.LogWarning("Language: " + language + " not found, loading enlgish as default");
                // Falls back to English in the main table, whatever table was passed in; the outer
                // call still returns false.
                LoadLanguage(SystemLanguage.English);
            }
            
            // Close the file reading
            reader.Close();
            // unload the resource
            textAsset = null;
            return result;
        }
        return result;
    }

    public bool LoadLanguage(string _language) {
        return LoadLanguage(ToSystemLanguage(_language));
    }

    /// <summary>
    /// Accepts either a two-letter code or an English language name in any case. Anything else maps
    /// to English. The argument must not be null because it is lowercased first.
    /// </summary>
    public SystemLanguage ToSystemLanguage(string _language) {
        _language = _language.ToLower();
        switch (_language) {
            case "es":
            case "spanish":
                return SystemLanguage.Spanish;
            case "en":
            case "english":
                return SystemLanguage.English;
            case "fr":
            case "french":
                return SystemLanguage.French;
            case "de":
            case "german":
                return SystemLanguage.German;
            case "it":
            case "italian":
                return SystemLanguage.Italian;
            case "pt":
            case "portuguese":
                return SystemLanguage.Portuguese;
            case "ja":
            case "japanese":
                return SystemLanguage.Japanese;
            case "zh":
            case "chinese":
                return SystemLanguage.Chinese;
            case "ko":
            case "korean":
                return SystemLanguage.Korean;
            default:
                return SystemLanguage.English;
        }
    }

    public void forcedLoadLanguageEvent() {
        //Send a message to all the observers
        if (onLanguageChanged != null) {
            onLanguageChanged();
        }
    }

    /// <summary>
    /// Turns a code into the enum name used by the header row, for example "es" gives "Spanish".
    /// </summary>
    public string NormalizeLanguage(string _language) {
        return ToSystemLanguage(_language).ToString();
    }

    /// <summary>
    /// Check if the Hashtabable is filled with some language
    /// </summary>
    /// <returns>True if a language is loaded.</returns>
    public bool hasLanguageLoaded() {
        if (textTable != null && textTable.Count > 0) {
            return true;
        } else {
            return false;
        }
    }

    public string getLanguageLoaded() {
        return currentLanguage;
    }

    public bool ContainsKey(string key) {
        bool result = false;

        if (hasLanguageLoaded()) {
            return textTable.ContainsKey(key);
        }

        return result;
    }

    /// <summary>
    /// Returns empty for a null key or when no language is loaded. A key with an empty value
    /// returns the key itself. A key missing from the loaded language returns the key in release
    /// builds. In debug builds it returns the English text, or the key, wrapped in a rich-text
    /// color tag so untranslated texts stand out.
    /// </summary>
    public string GetText(string key) {
        if(key == null){
            return string.Empty;
        }

        if (hasLanguageLoaded()) {
            if (textTable.ContainsKey(key)) {
                string value = (string)textTable[key];
                if (value == string.Empty) {
                    return key;
                }
                return value;
            } else {
                if(Debug.isDebugBuild){
                    if(englishTextTable != null && englishTextTable.ContainsKey(key)){
                        string valueEnglish = (string)englishTextTable[key];
                        if (valueEnglish == string.Empty) {
                            return "<color=#FF00BFFF>"+key+"</color>";
                        }
                        return "<color=#FF00BFFF>"+valueEnglish+"</color>";
                    }
                    else{
                        return "<color=#FF00BFFF>"+key+"</color>";
                    }
                }
                return key;
            }
        }
        return string.Empty;
    }

    public string GetText(string key, string tagToReplace, string newText) {
        string result = GetText(key);
        if (!string.IsNullOrEmpty(result)) {
            result = replaceTextTag(result, tagToReplace, newText);
        }
        return result;
    }

    /// <summary>
    /// Pairs tags and replacements by position, so newTexts needs at least as many entries as
    /// tagsToReplace. Each replacement runs on the result of the previous one.
    /// </summary>
    public string GetText(string key, string[] tagsToReplace, string[] newTexts) {
        string result = GetText(key);
        if (!string.IsNullOrEmpty(result)) {
            for (int i = 0; i < tagsToReplace.Length; i++) {
                result = replaceTextTag(result, tagsToReplace[i], newTexts[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Counts the '|'-separated segments of a value, for example "Go|Run|Jump" gives 3; missing
    /// keys and an unloaded table give 0.
    /// </summary>
    public int GetTextLines(string key) {
        if (textTable != null) {
            if (textTable.ContainsKey(key)) {
                string[] value = ((string)textTable[key]).Split('|');
                return value.Length;
            } else {
                return 0;
            }
        }
        return 0;
    }

    /// <summary>
    /// Replaces every occurrence of the tag; when the tag is absent it logs an error and returns
    /// the text unchanged.
    /// </summary>
    private string replaceTextTag(string _text, string _tag, string _newText) {
        string result = _text;
        if (result.Contains(_tag)) {
            result = result.Replace(_tag, _newText);
        } else {
            Debug.LogError("LocalizationManager.replaceTextTag(" + _text + ", " + _tag + ", " + _newText + "): Text not contain tag '" + _tag + "'");
        }
        return result;
    }


}

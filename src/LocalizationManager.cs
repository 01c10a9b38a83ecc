using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NiOctopus;
using Toolbox;

namespace Uurnog
{
    /// <summary>
    /// Parses the tab-separated spreadsheet into one Language per language column. Initialize must
    /// run and SetLanguage must be called before the getters use the active language, which stays
    /// null until then.
    /// </summary>
    public class LocalizationManager : OctopusManagerBase
    {
        public TextAsset spreadsheet;

        //Used to indentify font files in spreadsheet
        public List<Font> fonts;

        /// <summary>
        /// Starts with "Key" so index 0 matches the identifier column. The Content Type row appends
        /// one entry per non-blank cell, so contentTypes[col] describes column col only while those
        /// cells are contiguous.
        /// </summary>
        private List<string> contentTypes = new List<string>() { "Key" };
        /// <summary>
        /// Filled by the System Language row. Every other language row and entry row looks up its
        /// language through this map.
        /// </summary>
        private Dictionary<int, SystemLanguage> systemLanguageByColumn = new Dictionary<int, SystemLanguage>();
        private Dictionary<SystemLanguage, Language> languages = new Dictionary<SystemLanguage, Language>();
        private List<Language> languageList = new List<Language>();

        //The active language
        private SystemLanguage currentLanguage;
        private Language language;
        private List<Language> enabledLanguageList;

        private FunctionInputManager functionInputManager;

        public bool initialized { get; private set; }

        public void Initialize()
        {
            functionInputManager = Octopus.GetManager<FunctionInputManager>();

            using (StringReader reader = new StringReader(spreadsheet.text))
            {
                string currentCategory = string.Empty;

                string line;

                // Rows are split on tabs. Rows with fewer than two cells or a blank first cell are
                // skipped.
                while ((line = reader.ReadLine()) != null)
                {
                    string[] items = line.Split('\t');
                    if (items.Length > 1)
                    {
                        string identifier = items[0].Trim();

                        if (identifier != string.Empty)
                        {
                            // The Content Type row must come before the other Meta rows, and
                            // System Language before the remaining ones. Otherwise the rows
                            // before Content Type are ignored or the column lookup throws. Unknown
                            // Meta rows match no case and are ignored.
                            if (identifier.StartsWith("Meta:"))
                            {
                                switch (identifier)
                                {
                                    case "":
                                        continue;
                                    case "Meta: Content Type":
                                        for (int col = 1; col < items.Length; ++col)
                                        {
                                            if (items[col].Trim() != string.Empty)
                                            {
                                                contentTypes.Add(items[col].Trim());
                                            }
                                        }

                                        break;
                                    case "Meta: System Language":

                                        ParseLanguageItem(ParseSystemLanguage, items);
                                        break;
                                    case "Meta: Language Name":

                                        ParseLanguageItem(ParseLanguageName, items);
                                        break;
                                    case "Meta: All-Caps":
                                        ParseLanguageItem(ParseAllCaps, items);
                                        break;
                                    case "Meta: Enabled":
                                        ParseLanguageItem(ParseEnabled, items);
                                        break;
                                    case "Meta: Font":
                                        ParseLanguageItem(ParseFont, items);
                                        break;
                                    case "Meta: Size Multiplier":
                                        ParseLanguageItem(ParseSizeMultiplier, items);
                                        break;
                                    case "Meta: Frame Size":
                                        ParseLanguageItem(ParseFrameSize, items);
                                        break;
                                }
                            }
                            else if (identifier.StartsWith("Category:"))
                            {
                                // "Category: Menus" gives "Menus". Only languages already created
                                // get the category, and a repeated category name throws from
                                // Dictionary.Add.
                                currentCategory = identifier.Substring("Category:".Length).Trim();

                                foreach (Language language in languageList)
                                {
                                    language.categories.Add(currentCategory, new Category());
                                }
                            }
                            else
                            {
                                // Needs a Category row first, since the empty starting category is
                                // not a key. A repeated identifier in one category throws. Each
                                // row needs a cell for every typed column. A blank cell is stored
                                // as an empty string, not skipped.
                                for (int col = 0; col < contentTypes.Count; ++col)
                                {
                                    if (contentTypes[col] == "Language")
                                    {
                                        languages[systemLanguageByColumn[col]].categories[currentCategory].entries.Add(identifier, items[col].Trim());
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Order language list by name
            languageList = languageList.OrderBy(l => l.name).ToList();
            //Hook up enabled only language list
            enabledLanguageList = languageList.Where(l => l.enabled).ToList();

            // Set last so Update ignores input until parsing has finished.
            initialized = true;
        }

        //Iterates through all columns containing a language and calls a method, passing the column item and column index
        private void ParseLanguageItem(Action<string, int> method, string[] items)
        {
            //Iterate through each item, skipping the Key column at index 0
            for (int col = 1; col < items.Length; ++col)
            {
                //If the item is flagged as a language and has data
                if ((col < contentTypes.Count) && (contentTypes[col] == "Language") && (items[col].Trim() != string.Empty))
                {
                    //Call the passed in method and parse the expected type from the data in col
                    method(items[col].Trim(), col);
                }
            }
        }

        /// <summary>
        /// Handles creation of Language object based on the passed in item
        /// </summary>
        /// <param name="item">System Language name</param>
        /// <param name="column">Language column to store into</param>
        private void ParseSystemLanguage(string item, int column)
        {
            //Parse system language as setting in Unitys native enumeration
            SystemLanguage systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), item);
            //Store the language by column number for lookup later
            systemLanguageByColumn.Add(column, systemLanguage);
            //Create new language for given system language name
            Language newLanguage = new Language();
            // Enum.Parse above throws on a name that is not a SystemLanguage member. The same
            // language in two columns throws from Add.
            newLanguage.systemLanguage = systemLanguage;
            //Store new language by its system language type
            languages.Add(systemLanguage, newLanguage);
            //Store new language in the list of known languages
            languageList.Add(newLanguage);
        }

        /// <summary>
        /// Handles parsing and setting of language name based on the passed in item to the language based on the passed in column
        /// </summary>
        /// <param name="item">Display name of the language</param>
        /// <param name="column">Language column to store into</param>
        private void ParseLanguageName(string item, int column)
        {
            //Lookup language by the given column
            Language language = languages[systemLanguageByColumn[column]];
            // Also the sort key for languageList after parsing.
            language.name = item;
        }
        /// <summary>
        /// Handles parsing and setting the 'always all caps' enabled flag for a given language
        /// </summary>
        /// <param name="item">All caps string value</param>
        /// <param name="column">Language column to store into</param>
        private void ParseAllCaps(string item, int column)
        {
            //Lookup language by the given column
            Language language = languages[systemLanguageByColumn[column]];
            //Note that this is a string-'bool' comparison. 
            language.allCaps = (item == "TRUE");
        }
        /// <summary>
        /// Handles parsing and setting the enabled flag for a given language
        /// </summary>
        /// <param name="item">Enabled string value</param>
        /// <param name="column">Language column to store into</param>
        private void ParseEnabled(string item, int column)
        {
            //Lookup language by the given column
            Language language = languages[systemLanguageByColumn[column]];
            //Note that this is a string-'bool' comparison. 
            language.enabled = (item == "TRUE");
        }
        /// <summary>
        /// Handles parsing and setting the font for a given language
        /// </summary>
        /// <param name="item">EXACT name of a font (case-sensitive)</param>
        /// <param name="column">Language column to store into</param>
        private void ParseFont(string item, int column)
        {

            //Lookup language by the given column
            SystemLanguage systemLanguage = systemLanguageByColumn[column];
            // Find returns null when no font name matches exactly, leaving the language without a
            // font.
            languages[systemLanguage].font = fonts.Find(f => f.name == item);
        }

        /// <summary>
        /// Hanldes parsing and setting the size multiplier for a given language. Used to assist fonts with slightly different sizes
        /// </summary>
        /// <param name="item">String-float conversion</param>
        /// <param name="column">Language column to store into</param>
        private void ParseSizeMultiplier(string item, int column)
        {
            //Lookup language by the given column
            SystemLanguage systemLanguage = systemLanguageByColumn[column];
            // Parsed with a point as the decimal separator, whatever the culture. A language without
            // this row keeps 0, which scales font sizes to 0.
            languages[systemLanguage].sizeMultiplier = float.Parse(item, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Handles parsing and setting the Frame Size for a given language. This determines how big the UI framing is
        /// </summary>
        /// <param name="item">String-int conversion</param>
        /// <param name="column">Language column to store into</param>
        private void ParseFrameSize(string item, int column)
        {
            //Lookup language by the given column
            SystemLanguage systemLanguage = systemLanguageByColumn[column];
            // Throws FormatException on anything but a whole number. Missing rows leave 0.
            languages[systemLanguage].frameSize = int.Parse(item);
        }

        //Quick swap input to cycle through languages
        private void Update()
        {
            if (!initialized)
            {
                return;
            }

            // Cycles through all languages, including disabled ones. RefreshAll then makes every
            // control re-read the new language.
            if (functionInputManager.PressedQuickSwapLanguage())
            {
                SetLanguage(GetLanguageByOffset(1, false));
                Octopus.GetManager<DebugFeedManager>().LogSpecial("Quick swapping language to " + language.systemLanguage.ToString());
                LocalizedUIControlBase.RefreshAll();
            }
        }

        public string GetLocalizedLanguageName(bool forceEnglish)
        {
            // All forceEnglish getters require an English column, otherwise the dictionary lookup
            // throws KeyNotFoundException.
            return (forceEnglish) ? languages[SystemLanguage.English].name : language.name;
        }

        public Font GetFont(bool forceEnglish)
        {
            return (forceEnglish) ? languages[SystemLanguage.English].font : language.font;
        }

        /// <summary>
        /// Returns false only when the category or identifier is missing. An untranslated cell
        /// returns true with an empty string.
        /// </summary>
        public bool TryGetText(string category, string identifier, out string text, bool forceEnglish)
        {
            Language overrideLanguage = (forceEnglish) ? languages[SystemLanguage.English] : language;
            text = null;

            if (!overrideLanguage.categories.ContainsKey(category))
            {
                return false;
            }

            if (!overrideLanguage.categories[category].entries.ContainsKey(identifier))
            {
                return false;
            }

            text = overrideLanguage.categories[category].entries[identifier];

            return true;
        }

        /// <summary>
        /// Returns the stored lists themselves, so changes made by callers affect this manager.
        /// </summary>
        public List<Language> GetLanguageList(bool enabledOnly)
        {
            if (enabledOnly)
            {
                return enabledLanguageList;
            }
            else
            {
                return languageList;
            }
        }

        public bool IsAllCaps(bool forceEnglish)
        {
            return (forceEnglish) ? languages[SystemLanguage.English].allCaps : language.allCaps;
        }

        public float GetSizeMultiplier(bool forceEnglish)
        {
            return (forceEnglish) ? languages[SystemLanguage.English].sizeMultiplier : language.sizeMultiplier;
        }

        public int GetFrameSize(bool forceEnglish)
        {
            return (forceEnglish) ? languages[SystemLanguage.English].frameSize : language.frameSize;
        }

        //Simply returns the passed in language if enabled, default to english otherwise
        public SystemLanguage GetPreferedOrEnglish(SystemLanguage preferedLanguage)
        {
            //Check if the preffered language is enabled in our language list
            if (enabledLanguageList.FirstOrDefault(l=>l.systemLanguage == preferedLanguage) != null)
            {
                //If it is, return it
                return languages[preferedLanguage].systemLanguage;
            }
            //If it's not, return english
            return languages[SystemLanguage.English].systemLanguage;
        }

        //Used for localized audio, gives Int index of the given system language
        public int GetLanguageIndex(bool enabledOnly)
        {
            List<Language> langList = (enabledOnly) ? enabledLanguageList : languageList;
            // Returns -1 when the active language is not in the chosen list, for example a
            // disabled language with enabledOnly set.
            return langList.FindIndex(l => l.systemLanguage == language.systemLanguage);
        }

        /// <summary>
        /// Get a language, by the current language - offset. I.E. if offset is +1, it will return the language after the active one. -1 will return the language before it.
        /// Will loop around if offset exceeds or falls below available number of languages.
        /// </summary>
        /// <param name="offset">+ or - a number, indicating how many positions to move in the language list before returning a language</param>
        /// <param name="enabledOnly">Enabled or all languages</param>
        /// <returns></returns>
        public SystemLanguage GetLanguageByOffset(int offset, bool enabledOnly)
        {
            List<Language> langList = (enabledOnly) ? enabledLanguageList : languageList;
            // With 5 languages and the active one at index 4, offset 1 gives 5. Repeat must bring
            // this back into 0..4 before indexing.
            int index = langList.FindIndex(l => l.systemLanguage == language.systemLanguage);

            //Add the offset
            index += offset;

            //Repeat the index to be within the bounds of langList
            index = MathTools.Repeat(index, langList.Count);

            return langList[index].systemLanguage;
        }

        /// <summary>
        /// Throws for a language with no column. Does not refresh controls itself; callers follow
        /// it with LocalizedUIControlBase.RefreshAll, as Update does.
        /// </summary>
        public void SetLanguage(SystemLanguage systemLanguage)
        {
            language = languages[systemLanguage];
        }

        /// <summary>
        /// Fields with no spreadsheet row keep defaults: enabled and allCaps false, sizeMultiplier
        /// and frameSize 0, font and name null.
        /// </summary>
        public class Language
        {
            public string name;
            public SystemLanguage systemLanguage;
            public bool enabled;
            public Font font;
            public bool allCaps;
            public float sizeMultiplier;
            public int frameSize;

            public Dictionary<string, Category> categories = new Dictionary<string, Category>();
        }

        /// <summary>
        /// Entries map an identifier from the first column to that language's trimmed cell.
        /// </summary>
        public class Category
        {
            public Dictionary<string, string> entries = new Dictionary<string, string>();
        }
    }
}

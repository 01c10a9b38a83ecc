/*
 * Rebuilds a Dropdown's option texts from localization keys and gives every Text under it the
 * active language's font and size. On each refresh it caches the component and original font sizes
 * once, resizes the option list to match the keys, and fills each option through the localization
 * manager. It then restyles all child texts and redraws the caption.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
    public class LocalizedDropdown : LocalizedUIControlBase
    {
        /// <summary>
        /// When set, the option count and texts are left untouched, and only the font and size are
        /// applied.
        /// </summary>
        public bool applyFontOnly;

        public Text label;

        //Label used by the dropdown's items when their states are expanded
        public Text templateLabel;

        //Store the initial font sizes, these will be scaled base don language size multiplier
        private float fontSize;
        private float itemFontSize;

        public bool forceEnglish;

        /// <summary>
        /// Each entry is a "Category/Key" pair; for example, "Menu/Start" looks up key Start in
        /// category Menu.
        /// </summary>
        public string[] options;

        private bool initialized;

        private Dropdown dropdown;

        protected override void OnRefresh()
        {
            // Sizes are captured on the first refresh only, so later refreshes scale from the
            // original sizes instead of compounding.
            if (!initialized)
            {
                dropdown = GetComponent<Dropdown>();

                fontSize = label.fontSize;
                itemFontSize = templateLabel.fontSize;

                initialized = true;
            }

            if (!applyFontOnly)
            {
                // Pads or trims the dropdown's option list so that index i lines up with
                // options[i].
                while (dropdown.options.Count < options.Length)
                {
                    dropdown.options.Add(new Dropdown.OptionData());
                }

                while (dropdown.options.Count > options.Length)
                {
                    dropdown.options.RemoveAt(dropdown.options.Count - 1);
                }
            }

            if (!applyFontOnly)
            {
                for (int i = 0; i < options.Length; ++i)
                {
                    string[] key = options[i].Split('/');
                    // Anything other than exactly one slash, such as "Menu" or "Menu/Sub/Start",
                    // marks the option as a parse error.
                    if (key.Length != 2)
                    {
                        dropdown.options[i].text = "[Parse Error]";
                        //Continue next iteration
                        continue;
                    }

                    string text = string.Empty;

                    //Retrieve localized text for option key
                    if (localizationManager.TryGetText(key[0], key[1], out text, forceEnglish))
                    {
                        dropdown.options[i].text = text;
                    }
                    else
                    {
                        dropdown.options[i].text = "[Item Not Found]";
                    }

                    if (localizationManager.IsAllCaps(forceEnglish))
                    {
                        // ToUpper leaves the lowercase sharp s as it is, so both sharp s forms are
                        // spelled out as SS for all-caps languages.
                        dropdown.options[i].text = dropdown.options[i].text.ToUpper();
                        dropdown.options[i].text = dropdown.options[i].text.Replace("ß", "SS");
                        dropdown.options[i].text = dropdown.options[i].text.Replace("ẞ", "SS");
                    }
                }
            }

            for (int i = 0; i < dropdown.options.Count; ++i)
            {
                // Passing true also returns inactive children, such as the template item labels of
                // a closed dropdown.
                Text[] texts = dropdown.GetComponentsInChildren<Text>(true);
                for (int j = 0; j < texts.Length; ++j)
                {
                    texts[j].font = localizationManager.GetFont(forceEnglish);

                    if (texts[j] == label)
                    {
                        // Sizes scale from the cached values; for example, 20 with a multiplier of
                        // 1.25 gives 25.
                        texts[j].fontSize = Mathf.RoundToInt(fontSize * localizationManager.GetSizeMultiplier(forceEnglish));
                    }
                    else
                    {
                        texts[j].fontSize = Mathf.RoundToInt(itemFontSize * localizationManager.GetSizeMultiplier(forceEnglish));
                    }
                }
            }

            // Redraws the caption so it shows the new text of the selected option.
            dropdown.RefreshShownValue();
        }
    }
}

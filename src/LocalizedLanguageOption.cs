/*
 * Shows one language's name in that language's own font and size. The language is chosen by an
 * index into the enabled language list, which is read from the master Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Uurnog
{
    public class LocalizedLanguageOption : LocalizedUIControlBase
    {
        public Text master;

        private Text text;
        private bool initialized;

        protected override void OnRefresh()
        {
            if (!initialized)
            {
                text = GetComponent<Text>();
                initialized = true;
            }

            List<LocalizationManager.Language> languages = localizationManager.GetLanguageList(true);

            // An empty master text leaves this label unchanged. Otherwise the text must parse as
            // an int within the list's range, or int.Parse or the indexer throws.
            if (!string.IsNullOrEmpty(master.text))
            {
                LocalizationManager.Language language = languages[int.Parse(master.text)];

                string stringText = (language.allCaps) ? language.name.ToUpper() : language.name;
                if (language.allCaps)
                {
                    stringText = stringText.Replace("ß", "SS");
                    stringText = stringText.Replace("ẞ", "SS");
                }
                text.text = stringText;
                text.font = language.font;
                // Scales from the master's size; for example, 24 with a multiplier of 0.9 gives
                // 21.6, which rounds to 22.
                text.fontSize = Mathf.RoundToInt(master.fontSize * language.sizeMultiplier);
            }
        }
    }
}

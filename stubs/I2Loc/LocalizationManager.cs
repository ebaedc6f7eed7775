// Stand-in for I2.Loc.LocalizationManager (I2 Localization).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Languages and translations from the one data file shipped with the game,
    /// Resources/I2Languages.json: {"languages": ["English", ...], "terms": {"Term/Name": {"English": "...", ...}}}.
    /// The current language is kept in PlayerPrefs ("I2 Language"); the first language is the default.
    /// </summary>
    public static class LocalizationManager
    {
        private const string FileName = "I2Languages.json";
        private const string LanguagePrefKey = "I2 Language";

        private static readonly List<string> languages = new List<string>();
        private static readonly Dictionary<string, Dictionary<string, string>> terms = new Dictionary<string, Dictionary<string, string>>();
        private static readonly List<Localize> activeLocalizers = new List<Localize>();
        private static string loadedFrom;
        private static string currentLanguage;

        static LocalizationManager()
        {
            UnityEngine.StandIn.Engine.Resetting += () =>
            {
                languages.Clear();
                terms.Clear();
                activeLocalizers.Clear();
                loadedFrom = null;
                currentLanguage = null;
            };
        }

        /// <summary>Setting it to a language of the data file (a region suffix may be dropped) re-localizes every enabled Localize.</summary>
        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (currentLanguage == null)
                {
                    string saved = PlayerPrefs.GetString(LanguagePrefKey, string.Empty);
                    // A saved name is used only if it matches a data-file language exactly, and
                    // otherwise the first language is used; I2 also tries the device's system
                    // language at startup, which this stub skips.
                    currentLanguage = languages.Contains(saved) ? saved : (languages.Count > 0 ? languages[0] : string.Empty);
                }
                return currentLanguage;
            }
            set
            {
                string language = FindLanguage(value, true);
                if (language == null)
                {
                    return;
                }
                currentLanguage = language;
                PlayerPrefs.SetString(LanguagePrefKey, language);
                foreach (Localize localize in activeLocalizers.ToArray())
                {
                    localize.OnLocalize();
                }
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(languages);
        }

        /// <summary>
        /// Whether the data file has the language; with <paramref name="allowDiscardingRegion"/> a region
        /// suffix such as " (United States)" may be dropped from either name. The data is always loaded
        /// here, so <paramref name="initialize"/> changes nothing.
        /// </summary>
        public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true)
        {
            return FindLanguage(language, allowDiscardingRegion) != null;
        }

        internal static bool TryGetTranslation(string term, out string translation)
        {
            translation = null;
            if (term == null)
            {
                return false;
            }
            string language = CurrentLanguage;
            // A missing translation falls back to the first language, as I2's "Fallback" setting does.
            return terms.TryGetValue(term, out Dictionary<string, string> byLanguage)
                && ((byLanguage.TryGetValue(language, out translation) && !string.IsNullOrEmpty(translation))
                    || (byLanguage.TryGetValue(languages[0], out translation) && !string.IsNullOrEmpty(translation)));
        }

        internal static void Register(Localize localize)
        {
            if (!activeLocalizers.Contains(localize))
            {
                activeLocalizers.Add(localize);
            }
        }

        internal static void Unregister(Localize localize)
        {
            activeLocalizers.Remove(localize);
        }

        private static string FindLanguage(string language, bool allowDiscardingRegion)
        {
            Load();
            if (string.IsNullOrEmpty(language))
            {
                return null;
            }
            if (languages.Contains(language))
            {
                return language;
            }
            if (allowDiscardingRegion)
            {
                string baseName = WithoutRegion(language);
                foreach (string known in languages)
                {
                    if (WithoutRegion(known) == baseName)
                    {
                        return known;
                    }
                }
            }
            return null;
        }

        private static string WithoutRegion(string language)
        {
            int open = language.IndexOf(" (", StringComparison.Ordinal);
            return open >= 0 ? language.Substring(0, open) : language;
        }

        private static void Load()
        {
            string path = Path.Combine(UnityEngine.StandIn.Engine.ResourcesRoot, FileName);
            if (path == loadedFrom)
            {
                return;
            }
            loadedFrom = path;
            languages.Clear();
            terms.Clear();
            currentLanguage = null;
            if (!File.Exists(path))
            {
                Debug.LogWarning("I2 Localization: no " + FileName + " in " + UnityEngine.StandIn.Engine.ResourcesRoot);
                return;
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement root = document.RootElement;
                if (root.TryGetProperty("languages", out JsonElement languageList))
                {
                    foreach (JsonElement language in languageList.EnumerateArray())
                    {
                        languages.Add(language.GetString());
                    }
                }
                if (root.TryGetProperty("terms", out JsonElement termTable))
                {
                    foreach (JsonProperty term in termTable.EnumerateObject())
                    {
                        Dictionary<string, string> byLanguage = new Dictionary<string, string>();
                        foreach (JsonProperty translation in term.Value.EnumerateObject())
                        {
                            byLanguage[translation.Name] = translation.Value.GetString();
                        }
                        terms[term.Name] = byLanguage;
                    }
                }
            }
        }
    }
}

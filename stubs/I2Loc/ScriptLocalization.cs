// Stand-in for I2.Loc.ScriptLocalization (I2 Localization).
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The term's translation in the current language, else in the first language (English); the term itself when it has none.</summary>
        public static string Get(string term)
        {
            return LocalizationManager.TryGetTranslation(term, out string translation) ? translation : term;
        }

        /// <summary>As Get(term): no language of the game is right-to-left, so the RTL options change nothing.</summary>
        public static string Get(string term, bool fixForRTL, int maxLineLengthForRTL)
        {
            return Get(term);
        }
    }
}

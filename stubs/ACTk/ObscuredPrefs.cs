// Stand-in for CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs (Anti-Cheat Toolkit): over PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Saved values kept in PlayerPrefs under keys of their own ("ObscuredPrefs/" + key), as the real
    /// toolkit stores them under encrypted keys: PlayerPrefs.HasKey/DeleteKey with the plain key do not
    /// see them. Values are not encrypted here.
    /// </summary>
    public static class ObscuredPrefs
    {
        private const string KeyPrefix = "ObscuredPrefs/";

        public static bool HasKey(string key) => PlayerPrefs.HasKey(KeyPrefix + key);

        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(KeyPrefix + key);

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(KeyPrefix + key, defaultValue);

        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(KeyPrefix + key, value);

        public static string GetString(string key) => GetString(key, string.Empty);

        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(KeyPrefix + key, defaultValue);

        public static void SetString(string key, string value) => PlayerPrefs.SetString(KeyPrefix + key, value);

        /// <summary>A bool is kept as the int 1 or 0.</summary>
        public static bool GetBool(string key) => GetBool(key, false);

        public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(KeyPrefix + key, defaultValue ? 1 : 0) != 0;
    }
}

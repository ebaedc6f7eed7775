// Stand-in for Google's server auth codes (Google sign-in): codes the Play Games stand-in hands out and the PlayFab stand-in accepts.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GooglePlayGames
{
    internal static class GoogleAuthCodes
    {
        private const string Prefix = "standin-gpgs/";
        private static long issued;

        /// <summary>The Google account id of the device's signed-in user, stable for one device id.</summary>
        internal static string AccountFor(string deviceId)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(deviceId ?? string.Empty));
            return "1" + BitConverter.ToUInt64(hash, 0).ToString("D20");
        }

        internal static string NewCode(string accountId)
        {
            issued++;
            return Prefix + accountId + "/" + issued;
        }

        internal static bool TryReadAccount(string code, out string accountId)
        {
            accountId = null;
            if (string.IsNullOrEmpty(code) || !code.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return false;
            }
            string rest = code.Substring(Prefix.Length);
            int slash = rest.IndexOf('/');
            if (slash <= 0)
            {
                return false;
            }
            accountId = rest.Substring(0, slash);
            return true;
        }
    }
}

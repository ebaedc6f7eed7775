// Stand-in for UnityEngine.SystemInfo (Unity engine).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// A stable id per data folder: the same Application.persistentDataPath always gives the
        /// same id, another folder is another device.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
                return Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
            }
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SecPlayerPrefs {
    /// <summary>
    /// PlayerPrefs with every value stored as encrypted text under its plain key name. Ints are
    /// kept as their decimal text and bools as the int 0 or 1, so GetString of an int key reads
    /// the number back as text.
    /// </summary>
    public static class SecurePlayerPrefs {
        private static readonly byte[] KEY = SHA256.HashData(Encoding.UTF8.GetBytes("SecPlayerPrefs.SecurePlayerPrefs"));

        #region Values

        public static void SetString(string key, string value) {
            PlayerPrefs.SetString(key, Encrypt(value));
        }

        public static string GetString(string key, string defaultValue = "") {
            if (!PlayerPrefs.HasKey(key))
                return defaultValue;
            return Decrypt(PlayerPrefs.GetString(key));
        }

        public static void SetInt(string key, int value) {
            SetString(key, value.ToString());
        }

        public static int GetInt(string key, int defaultValue = 0) {
            return Convert.ToInt32(GetString(key, defaultValue.ToString()));
        }

        public static void SetBool(string key, bool value) {
            SetInt(key, value ? 1 : 0);
        }

        public static bool GetBool(string key, bool defaultValue = false) {
            return GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static bool HasKey(string key) {
            return PlayerPrefs.HasKey(key);
        }

        public static void DeleteKey(string key) {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save() {
            PlayerPrefs.Save();
        }

        #endregion

        #region Encryption

        /// <summary>
        /// AES with a fresh IV for each value; the stored text is the base64 of the IV followed by
        /// the cipher.
        /// </summary>
        private static string Encrypt(string plain) {
            using (Aes aes = Aes.Create()) {
                aes.Key = KEY;
                byte[] iv = aes.IV;
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), iv);
                byte[] stored = new byte[iv.Length + cipher.Length];
                iv.CopyTo(stored, 0);
                cipher.CopyTo(stored, iv.Length);
                return Convert.ToBase64String(stored);
            }
        }

        private static string Decrypt(string stored) {
            byte[] bytes = Convert.FromBase64String(stored);
            using (Aes aes = Aes.Create()) {
                aes.Key = KEY;
                byte[] plain = aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16));
                return Encoding.UTF8.GetString(plain);
            }
        }

        #endregion
    }
}

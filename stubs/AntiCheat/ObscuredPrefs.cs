// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes), written
// from BaseDataManager: strings kept in PlayerPrefs, ciphered with the key set by
// SetNewCryptoKey, with a check value and, under a device lock, the device id.
//
// Stored text (the key name stays plain): "<cipher>:<check>:<device>", where cipher is the
// UTF-8 value XORed with the UTF-8 key, in Base64; check is the first 16 hex digits of
// SHA-256(value, device id, key); device is the writer's device id in Base64, empty when
// lockToDevice is None.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public enum DeviceLockLevel
        {
            /// <summary>Values read back on any device.</summary>
            None,
            /// <summary>Values written on another device (or with no device id) read as empty.</summary>
            Strict
        }

        public static DeviceLockLevel lockToDevice = DeviceLockLevel.None;

        /// <summary>Called when a stored value fails its check; the value then reads as empty.</summary>
        public static Action onAlterationDetected;

        private static string cryptoKey;

        public static void SetNewCryptoKey(string newKey)
        {
            cryptoKey = newKey;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static void SetString(string key, string value)
        {
            string keyText = RequireKey();
            string plain = value ?? "";
            string device = lockToDevice == DeviceLockLevel.None ? "" : SystemInfo.deviceUniqueIdentifier;
            string stored = Convert.ToBase64String(Cipher(Encoding.UTF8.GetBytes(plain), keyText))
                + ":" + Check(plain, device, keyText)
                + ":" + Convert.ToBase64String(Encoding.UTF8.GetBytes(device));
            PlayerPrefs.SetString(key, stored);
        }

        /// <summary>The stored value, or "" when there is none, it was altered or it belongs to another device.</summary>
        public static string GetString(string key)
        {
            string keyText = RequireKey();
            if (!PlayerPrefs.HasKey(key))
            {
                return "";
            }
            string plain;
            string device;
            if (!TryOpen(PlayerPrefs.GetString(key), keyText, out plain, out device))
            {
                if (onAlterationDetected != null)
                {
                    onAlterationDetected();
                }
                return "";
            }
            if (lockToDevice != DeviceLockLevel.None && device != SystemInfo.deviceUniqueIdentifier)
            {
                return "";
            }
            return plain;
        }

        private static bool TryOpen(string stored, string keyText, out string plain, out string device)
        {
            plain = null;
            device = null;
            string[] parts = (stored ?? "").Split(':');
            if (parts.Length != 3)
            {
                return false;
            }
            try
            {
                plain = Encoding.UTF8.GetString(Cipher(Convert.FromBase64String(parts[0]), keyText));
                device = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
            }
            catch (FormatException)
            {
                return false;
            }
            return parts[1] == Check(plain, device, keyText);
        }

        private static string RequireKey()
        {
            if (string.IsNullOrEmpty(cryptoKey))
            {
                throw new InvalidOperationException("ObscuredPrefs: no crypto key; call SetNewCryptoKey first.");
            }
            return cryptoKey;
        }

        // XOR with the key's bytes, repeated; the same call ciphers and deciphers.
        private static byte[] Cipher(byte[] data, string keyText)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(keyText);
            byte[] result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                result[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
            }
            return result;
        }

        private static string Check(string plain, string device, string keyText)
        {
            byte[] input = Encoding.UTF8.GetBytes(plain + "\n" + device + "\n" + keyText);
            byte[] hash = SHA256.HashData(input);
            return Convert.ToHexString(hash, 0, 8);
        }
    }
}

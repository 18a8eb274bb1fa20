/*
 * Converts strings to and from a hex text form by combining a password-keyed XOR over characters
 * with four hex digits per character. EncryptString XORs and then hex-encodes; DecryptString
 * hex-decodes and then runs the same XOR, which reverses itself.
 */
using System;
using System.Linq;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    internal static class GridImageEncryption
    {
        internal static string DecryptString(string data, string password)
        {
            return EncryptDecrypt(HexToString(data), password);
        }

        internal static string EncryptString(string data, string password)
        {
            return StringToHex(EncryptDecrypt(data, password));
        }

        /// <summary>
        /// Each group of four hex digits becomes one character, so the input length is expected to
        /// be a multiple of four.
        /// </summary>
        private static string HexToString(string data)
        {
            var l = data.Length;
            if (l == 0) return string.Empty;
            var chars = new char[l / 4];
            for (var i = 0; i < l; i = i + 4)
            {
                chars[i / 4] = HexToChar(data.Substring(i, 4));
            }
            return new string(chars);
        }

        private static char HexToChar(string data)
        {
            var i = Convert.ToInt32(data, 16);
            if (i > C_256_SQUARED_OVER_TWO) i -= C_256_SQUARED;
            return (char)i;
        }

        private static string StringToHex(string data)
        {
            return data
                .Cast<char>()
                .Select(CharToHex)
                .Aggregate((s1, s2) => s1 + s2);
        }

        /// <summary>
        /// Each character yields exactly four uppercase hex digits, e.g. 'A' (65) becomes "0041",
        /// which is the group size HexToString reads back.
        /// </summary>
        private static string CharToHex(char data)
        {
            var i = (int)data;
            if (i < 0) i += C_256_SQUARED;

            return $"{i:X4}";
        }

        /// <summary>
        ///   Encrypt / Decrypt the given string
        /// </summary>
        /// <param name="data">Data to be encrypted or decrypted</param>
        /// <param name="password">password to encrypt or decrypt with</param>
        /// <remarks>
        ///   Poor encryption. DO NOT USE FOR ANY SENSITIVE INFORMATION.
        /// </remarks>
        private static string EncryptDecrypt(string data, string password)
        {
            // Empty data throws, so EncryptString and DecryptString both reject empty input.
            if (string.IsNullOrEmpty(data)) throw new ArgumentNullException("data");
            if (password == null) throw new ArgumentNullException("password");
            // An empty password is replaced by a fixed fallback, which also keeps the modulo below
            // from dividing by zero.
            if (password.Length == 0) password = "weak";

            var plen = password.Length;
            var buffer = new char[data.Length];
            var p = 0;
            // The one-based index feeds the key: with password "ab" and data "x" (120), the first
            // key byte is (97 - 1) & 0xff = 96 and 120 ^ 96 = 24; the same step applied to 24
            // gives 120 again.
            for(var i=1; i<=data.Length; ++i)
            {
                int s = password[p];
                s = (s - i) & 0xff;
                buffer[i - 1] = (char) (data[i - 1] ^ s);
                p = (p + 1) % plen;
            }
            return new string(buffer);
        }

        private const int C_256_SQUARED = 256 * 256;
        private const int C_256_SQUARED_OVER_TWO = C_256_SQUARED / 2;
    }
}

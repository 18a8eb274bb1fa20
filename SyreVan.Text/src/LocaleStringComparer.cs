/*
 * Compares strings by one culture's rules, with optional case and symbol insensitivity, and hashes
 * consistently with that equality so it can key sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SyreVan.Text
{
    public class LocaleStringComparer : StringComparer
    {
        private readonly CultureInfo _cultureInfo;
        private readonly CompareOptions _options;

        public LocaleStringComparer(CultureInfo cultureInfo, bool ignoreWhiteSpace, bool ignoreCase)
        {
            _cultureInfo = cultureInfo;
            // IgnoreSymbols skips punctuation and symbols as well as white space, so "a-b" and "a
            // b" compare equal when ignoreWhiteSpace is set.
            _options = (ignoreWhiteSpace ? CompareOptions.IgnoreSymbols : 0) | (ignoreCase ? CompareOptions.IgnoreCase : 0);
        }

        public override int Compare(string x, string y)
        {
            return _cultureInfo.CompareInfo.Compare(
                        x,
                        y,
                        _options);
        }

        public override bool Equals(string x, string y)
        {
            return Compare(x, y) == 0;
        }
        
        public override int GetHashCode(string s)
        {
            // Upper-casing first gives case variants the same input before hashing.
            if (_options.HasFlag(CompareOptions.IgnoreCase))
            {
                s = _cultureInfo.TextInfo.ToUpper(s);
            }

            return _cultureInfo.CompareInfo.GetHashCode(s, _options);
        }

        public static bool StartsWith(string longer, string shorter, IEqualityComparer<string> comparer)
        {
            // The length check keeps Substring in range; "Hello" starts with "he" under a
            // case-insensitive comparer.
            return longer.Length >= shorter.Length && comparer.Equals(shorter, longer.Substring(0, shorter.Length));
        }
    }
 }

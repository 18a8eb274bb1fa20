/*
 * Classifies single characters for text editing, and compares or normalises strings that carry a
 * fixed set of combining marks. Each lookup table (punctuation, sentence punctuation, ignored
 * marks, equivalent marks) is built on first read and then cached in a static field.
 * IsAlphanumeric and IsWordSeparator build on the punctuation table, and the string helpers
 * consult IgnoredDiacritics or EquivalentDiacritics.
 */
using SyreVan.Text.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyreVan.Text
{
    public static class Characters
    {
        private static char[] _punctuation;
        private static char[] _sentencePunctuation;

        public static char[] Punctuation
        {
            get
            {
                if (_punctuation == null)
                {
                    // Sentence marks are appended, so '.', '!', '?' and the newline also count as
                    // punctuation for IsPunctuation and IsAlphanumeric.
                    _punctuation =
                        ",;:[]{}()\\/\"_+=£$€%^&*@#”“…¬¦`~|".Cast<char>()
                            .Concat(SentencePunctuation)
                            .ToArray();
                }

                return _punctuation;
            }
        }

        public static char[] SentencePunctuation
        {
            get
            {
                 return _sentencePunctuation = _sentencePunctuation ?? ".!?\n".Cast<char>().ToArray();
            }
        }

        public static bool IsPunctuation(char c)
        {
            return Punctuation.Contains(c);
        }

        public static bool IsSentencePunctuation(this char c)
        {
            return SentencePunctuation.Contains(c);
        }

        public static bool IsSpace(this char c)
        {
            return c == ' ';
        }

        public static bool IsNewline(char c)
        {
            return c == '\n';
        }

        public static bool IsBackspace(char c)
        {
            return c == '\b';
        }

        public static bool IsDelete(char c)
        {
            return c == '\u007f';
        }

        /// <summary>
        /// Anything not excluded counts as alphanumeric, including tabs, carriage returns and
        /// combining marks; only punctuation, ' ', '\n', '\b' and DEL return false.
        /// </summary>
        public static bool IsAlphanumeric(this char c)
        {
            return !(IsPunctuation(c) || IsSpace(c) || IsNewline(c) || IsBackspace(c) || IsDelete(c));
        }

        /// <summary>
        /// Positions outside the text count as separators, so a string's start and end always bound
        /// a word: for "ab", index -1 and 2 give true and index 1 ('b') gives false.
        /// </summary>
        public static bool IsWordSeparator(string text, int insertionPoint)
        {
            return insertionPoint < 0 || insertionPoint >= text.Length || !IsAlphanumeric(text[insertionPoint]);
        }

        private static HashSet<char> _ignored;

        public static HashSet<char> IgnoredDiacritics
        {
            get
            {
                return _ignored ?? (_ignored =
                    new HashSet<char>(new[]
                    {
                        '\u05b0', '\u05b1', '\u05b2', '\u05b3', '\u05b4', '\u05b5', '\u05b6', '\u05b7', '\u05b8', '\u05b9',
                        '\u05bb', '\u05bc', '\u05bd', '\u05bf', '\u05c1', '\u05c2', '\u05c4', '\u05c5'
                    }));
            }
        }

        /// <summary>
        /// Copies each character not in IgnoredDiacritics into a buffer of the input's length; null
        /// and empty inputs come back unchanged. With replaceDiacriticsWithSpaces, removed marks
        /// are counted and written back as spaces, so the length is kept: "aXb Yc" with X and Y
        /// ignored becomes "ab  c ".
        /// </summary>
        public static string RemoveIgnoredDiacritics(string s, bool replaceDiacriticsWithSpaces = false)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            var length = s.Length;
            var array = new char[length];
            var index = 0;
            var spacesToAdd = 0;

            for (var i = 0; i < length; i++)
            {
                var c = s[i];

                if (!IgnoredDiacritics.Contains(c))
                {
                    array[index++] = c;
                }
                else
                {
                    spacesToAdd++;
                }

                if (replaceDiacriticsWithSpaces)
                {
                    // Pending spaces are flushed after a word's space rather than in place, so the
                    // padding lands at the word's end; the last-character check flushes the final
                    // word, which has no trailing space.
                    if (c == ' ' || (i == length - 1/* Last char */))
                    {
                        for (var spaceIndex = 1; spaceIndex <= spacesToAdd; spaceIndex++)
                        {
                            array[index++] = ' ';
                        }

                        spacesToAdd = 0;
                    }
                }
            }

            return new string(array, 0, index);
        }

        /// <summary>
        /// Pads s2 through ref so that ignored marks in s line up with spaces in s2. Wherever s
        /// holds an ignored mark and s2 has a different character at that index, a space is
        /// inserted there: s = "aXb" and s2 = "ab" give s2 = "a b".
        /// </summary>
        public static void InsertSpaceForIgnoredDiacritics(string s, ref string s2)
        {
            if (string.IsNullOrEmpty(s))
            {
                return;
            }

            var length = s.Length;

            for (var i = 0; i < length; i++)
            {
                var c = s[i];

                if (s2.Length > i)
                {
                    if (IgnoredDiacritics.Contains(c))
                    {
                        if (s2[i] != c)
                        {
                            s2 = s2.Insert(i, " ");
                        }
                    }
                }
                else
                {
                    if (IgnoredDiacritics.Contains(c))
                    {
                        s2 = s2.Insert(i, " ");
                    }
                }
            }
        }

        /// <summary>
        /// Compares index by index, letting an ignored mark in one string match a space inserted
        /// into the other; the insertion shifts that string so later characters realign. For s =
        /// "aXb" and s2 = "ab", index 1 turns s2 into "a b" and index 2 compares 'b' with 'b',
        /// giving true. Only the length of s is walked.
        /// </summary>
        public static bool DoStringsMatchByNiqqud(string s, string s2)
        {
            var length = s.Length;

            var contentsMatch = true;

            for (var i = 0; i < s.Length; i++)
            {
                var c = s[i];

                if (s2.Length > i)
                {
                    var c2 = s2[i];

                    if (c == c2)
                    {
                        continue;
                    }
                    else
                    {
                        if (IgnoredDiacritics.Contains(c) && !IgnoredDiacritics.Contains(c2))
                        {
                            s2 = s2.Insert(i, " ");
                            continue;
                        }
                        else if (IgnoredDiacritics.Contains(c2) && !IgnoredDiacritics.Contains(c))
                        {
                            s = s.Insert(i, " ");
                            continue;
                        }
                        else
                        {
                            // A mismatch is recorded only when the characters differ and both or
                            // neither are ignored marks.
                            contentsMatch = false;
                            break;
                        }
                    }
                }
                else
                {
                    if (IgnoredDiacritics.Contains(c))
                    {
                        s2 = s2.Insert(i, " ");
                    }
                }
            }

            return contentsMatch;
        }

        private static object _lock = new object();

        private static Dictionary<char, char> _equivalentDiacritics;

        public static IReadOnlyDictionary<char, char> EquivalentDiacritics
        {
            get
            {
                // The null check and the filling both run under the lock, so a second first-time
                // reader waits until every entry is added.
                lock (_lock)
                {
                    if (_equivalentDiacritics == null)
                    {
                        _equivalentDiacritics = new Dictionary<char, char>();
                        // Each group maps to one canonical mark, which also maps to itself.
                        _equivalentDiacritics.Add('\u05b2', '\u05b2');
                        _equivalentDiacritics.Add('\u05b7', '\u05b2'); // Patach
                        _equivalentDiacritics.Add('\u05b8', '\u05b2'); // Kamatz
                        _equivalentDiacritics.Add('\u05b5', '\u05b5'); // Tzeirei
                        _equivalentDiacritics.Add('\u05b6', '\u05b5'); // Segol
                    }
                }

                return _equivalentDiacritics;
            }
        }

        public static string ReplaceEquivalentDiacritics(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }

            var length = s.Length;
            var array = new char[length];
            var index = 0;

            for (var i = 0; i < length; i++)
            {
                var c = s[i];

                if (!EquivalentDiacritics.ContainsKey(c))
                {
                    array[index++] = c;
                }
                else
                {
                    array[index++] = EquivalentDiacritics[c];
                }
            }

            return new string(array, 0, index);
        }
    }
}

/*
 * Splits both strings into alternating runs of digits and of other characters and compares the
 * runs pair by pair until one pair differs.
 */
using System;
using System.Collections.Generic;

namespace SyreVan
{
    /// <summary>
    /// Orders strings as people read them: runs of digits compare by their number ("Grid 2" before
    /// "Grid 10"), other runs by the given comparison.
    /// </summary>
    public class NaturalStringComparer : IComparer<string>
    {
        private readonly Comparison<string> _compare;

        public NaturalStringComparer(Comparison<string> compare)
        {
            _compare = compare;
        }

        public int Compare(string x, string y)
        {
            // Null sorts before any string, and two nulls are equal.
            if (x == null || y == null)
                return x == null ? (y == null ? 0 : -1) : 1;

            int ix = 0, iy = 0;
            while (ix < x.Length && iy < y.Length)
            {
                string partX = NextPart(x, ref ix);
                string partY = NextPart(y, ref iy);
                // NextPart always consumes at least one character, so each run has a first
                // character to test.
                bool numberX = char.IsDigit(partX[0]);
                bool numberY = char.IsDigit(partY[0]);

                int result;
                if (numberX && numberY)
                {
                    // Dropping leading zeros lets the longer digit string be the bigger number
                    // without parsing it, so no number can overflow: "007" equals "7", and "10"
                    // beats "9" by length. A digit run meeting a text run goes to the given
                    // comparison instead.
                    string digitsX = partX.TrimStart('0');
                    string digitsY = partY.TrimStart('0');
                    result = digitsX.Length != digitsY.Length
                        ? digitsX.Length.CompareTo(digitsY.Length)
                        : string.CompareOrdinal(digitsX, digitsY);
                }
                else
                {
                    result = _compare(partX, partY);
                }
                if (result != 0)
                    return result;
            }
            // When one string runs out, the one with fewer characters left sorts first: "a"
            // against "a1" compares "a" to "a", then 0 left against 1 gives -1.
            return (x.Length - ix).CompareTo(y.Length - iy);
        }

        private static string NextPart(string s, ref int index)
        {
            int start = index;
            bool digit = char.IsDigit(s[index]);
            // Stops at the end or where the string switches between digits and other characters.
            while (index < s.Length && char.IsDigit(s[index]) == digit)
            {
                index++;
            }
            return s.Substring(start, index - start);
        }
    }
}

namespace SyreVan.EyeGaze.Desktop.Util
{
    using System;
    using System.Runtime.CompilerServices;

    using SyreVan.Common;

    /// <summary>
    /// Class CommonExtensions.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>
        /// Returns true if the specified value does not represent an infinite value.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the specified value does not represent an infinite value; otherwise, <b>false</b>.
        /// </returns>
        public static bool IsFinite(this Point point)
        {
            return IsFiniteFromNetCore(point.X) && IsFiniteFromNetCore(point.Y);
        }

        /*
        https://github.com/dotnet/runtime/blob/main/src/libraries/System.Runtime/src/System/Double.cs
 
        Returns whether the double value passed in represents a finite value (not infinite and not NaN)
        */
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsFiniteFromNetCore(double value)
        {
            long bits = BitConverter.DoubleToInt64Bits(value);
            return ((bits & 0x7FFFFFFFFFFFFFFF) < 0x7FF0000000000000);
        }
    }
}

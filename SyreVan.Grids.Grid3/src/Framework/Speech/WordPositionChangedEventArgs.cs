/*
 * Event data carrying the character index where the currently spoken word starts.
 */
using System;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
    public sealed class WordPositionChangedEventArgs : EventArgs
    {
        public WordPositionChangedEventArgs(int wordStartIndex)
        {
            WordStartIndex = wordStartIndex;
        }

        public int WordStartIndex { get; }
    }
}

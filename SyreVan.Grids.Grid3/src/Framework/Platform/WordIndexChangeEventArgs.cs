/*
 * Carries one speech progress update: the speaking state plus the index of the current word. The
 * index is 0 whenever none is given.
 */
namespace SyreVan.Grids.Grid3.Framework.Platform
{
    public class WordIndexChange
    {
        public int WordIndex { get; }
        public SpeechState SpeakingState { get; }

        /// <summary>
        /// A word index means speaking is under way; null means speech is finishing, with index 0.
        /// </summary>
        public WordIndexChange(int? wordIndex)
        {
            if (wordIndex.HasValue)
            {
                SpeakingState = SpeechState.Speaking;
                WordIndex = wordIndex.Value;
            }
            else
            {
                SpeakingState = SpeechState.Finishing;
                WordIndex = 0;
            }
        }

        public WordIndexChange(SpeechState speechState, int? wordIndex = null)
        {
            SpeakingState = speechState;
            WordIndex = wordIndex ?? 0;
        }
    }

    public class StartingWordIndexChange : WordIndexChange
    {
        /// <summary>
        /// Marks the start of speech, with word index 0.
        /// </summary>
        public StartingWordIndexChange() : base(SpeechState.Starting)
        {
        }
    }
}

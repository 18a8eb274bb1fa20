/*
 * Replaces each alphanumeric run in the text with the language's pronunciation and records a
 * source-text position for every output character. AdjustWordStartIndex later uses that map to
 * turn positions in the spoken string back into positions in the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Text;

namespace SyreVan.Grids.Grid3.Framework.Speech
{
	public static class PronunciationMapper
	{
		public static string GetPronounciationString(string text, IUserLanguage language, out List<int?> positionMap)
		{
			var str = new StringBuilder();
			var sb = new StringBuilder();

			positionMap = new List<int?>();

			// Running to text.Length inclusive flushes the last word, and that final pass appends
			// no separator. For "Hi there" with no substitutes, the map is 2,2,2,8,8,8,8,8,
			// because word characters record the index just after their word.
			for (var i = 0; i <= text.Length; i++)
			{
				if (i != text.Length && text[i].IsAlphanumeric())
				{
					sb.Append(text[i]);
					continue;
				}

				var word = sb.ToString();
				sb.Clear();

				// A null lookup keeps the word as written; runs of separators also look up an
				// empty word here.
				var substitute = language.Pronunciations[word] ?? word;
				str.Append(substitute);
				foreach (var _ in substitute)
				{
					positionMap.Add(i);
				}

				if (i != text.Length)
				{
					str.Append(text[i]);
					positionMap.Add(i);
				}
			}

			return str.ToString();
		}

		public static int? AdjustWordStartIndex(int? index, int chunkedSpeechOffset, List<int?> positionMap)
		{
			if (index == null)
			{
				return null;
			}

			var offset = chunkedSpeechOffset;
			// Subtracts the chunk offset and clamps the result to the map's range, so index 13
			// with offset 10 reads entry 3. Any index below the offset reads entry 0.
			var pronouncedIndex = positionMap[Math.Min(Math.Max(index.Value - chunkedSpeechOffset, 0), positionMap.Count - 1)];

			return pronouncedIndex == null ? null : offset + pronouncedIndex;
		}
	}
}

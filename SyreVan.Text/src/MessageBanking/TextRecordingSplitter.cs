using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Threading;

namespace SyreVan.Text.MessageBanking
{
    /// <summary>
    /// Represents a string of text combined with a recording already associated to a transcript.
    /// </summary>
    public class TextRecordingItem
    {
        public string Text { get; }
        public RecordingItem Recording { get; }

        public TextRecordingItem(string text, RecordingItem recording = null)
        {
            Text = text;
            Recording = recording;
        }

        /// <summary>
        /// Internal score for how well the Niqqud of this string and its recording align.
        /// </summary>
        /// <returns>Higher is better</returns>
        public double GetNiqqudScore()
        {
            string originalText = Text.Trim();
            string recordingTranscript = Recording.Transcript.Trim();

            // If this.Text has more Niqqud than recording's transcript, then add empty Niqqud characters to the recording's transcript.
            // If the recording's transcript has more Niqqud, then repeat in the other direction.
            if (originalText.Length > recordingTranscript.Length)
                Characters.InsertSpaceForIgnoredDiacritics(originalText, ref recordingTranscript);
            else if (originalText.Length < recordingTranscript.Length)
                Characters.InsertSpaceForIgnoredDiacritics(recordingTranscript, ref originalText);

            // Score the Niqqud match between this.Text and the recording's transcript.
            int length = originalText.Length;
            double niqqudScore = 0;
            double base_value = 0;
            for (int i = 0; i < length; i++)
            {
                char characterA = originalText[i];
                if (recordingTranscript.Length <= i)
                    break;

                char characterB = recordingTranscript[i];
                if (characterA == characterB)
                {
                    // Niqqud matches
                    if (Characters.IgnoredDiacritics.Contains(characterA))
                    {
                        // This is an ignored Niqqud character. award a point for the first one.
                        niqqudScore++;
                        base_value = 0;
                    }
                    else
                    {
                        // This is a regular letter or an important Niqqud character. award a point to the letter and to the previous Niqqud characters.
                        niqqudScore += base_value;
                        base_value = 0.01;
                    }
                }
                else if (Characters.EquivalentDiacritics.ContainsKey(characterA) && Characters.EquivalentDiacritics.ContainsKey(characterB))
                {
                    // Niqqud is equivalent
                    if (Characters.EquivalentDiacritics[characterA] == Characters.EquivalentDiacritics[characterB])
                    {
                        // half a point for equivalent Niqqud.
                        niqqudScore += 0.5;
                        base_value = 0;
                    }
                }
                else
                {
                    // Niqqud does not match
                    base_value = 0;
                }
            }

            niqqudScore += base_value;

            return niqqudScore;
        }
    }


    /// <summary>
    /// Class that receives a phrase, and splits it into different audio recordings.
    /// </summary>
    public static class TextRecordingSplitter
    {
        private static char _specialChar = (char)26;

        /// <summary>
        /// Splits a phrase into text parts that are matched to recordings and parts that are not.
        /// </summary>
        /// <param name="text">Phrase to split into recordings.</param>
        /// <param name="repository">Repository used to find recordings.</param>
        public static IEnumerable<TextRecordingItem> Split(string text, IMessageBankRepository repository)
        {
            List<TextRecordingItem> synthItems = new List<TextRecordingItem>();

            // Test different variations of the text against recordings.
            string textLower = text.ToLower();
            string textLowerAndNormalized = RecordingItem.ReplaceMultipleSpaces(textLower);
            string textLowerWithoutIgnoredNiqqId = Characters.RemoveIgnoredDiacritics(textLowerAndNormalized);
            string textWithoutIgnoredNiqqud = Characters.RemoveIgnoredDiacritics(text, true);
            
            SortedDictionary<int, TextRecordingItem> matches = new SortedDictionary<int, TextRecordingItem>();

            var allRecordings = new List<RecordingItem>();

            // this builds the original dictionary matches list
            if (repository != null)
            {
                allRecordings = repository.FindRecordings(text, CancellationToken.None);

                GetMatchesParallel(text, textWithoutIgnoredNiqqud, textLowerAndNormalized, ref matches, allRecordings,
                    searchByTranscriptType.Transcript);

                // remove diacritics.
                GetMatchesParallel(text, textWithoutIgnoredNiqqud, textLowerWithoutIgnoredNiqqId, ref matches,
                    allRecordings, searchByTranscriptType.TranscriptNoNiqqud);
            }

            // remove overlapping matches
            RemoveOverlaps(matches);


            // replace matched strings by character marker
            string unMatchedTextLowerNormalized = ReplaceMatchedTextWithSpecialCharacter(textLower, matches);

            //Remove punctuation marks
            unMatchedTextLowerNormalized = RecordingItem.RemovePunctuation(unMatchedTextLowerNormalized);

            //Remove whitespace double spaces
            unMatchedTextLowerNormalized = RecordingItem.ReplaceMultipleSpaces(unMatchedTextLowerNormalized);

            //Get without Niqqud as well, to search for exact match if special symbol was added.
            string unMatchedTextNoIgnoredNiqqudNoMarkPunctTranscript =
                Characters.RemoveIgnoredDiacritics(unMatchedTextLowerNormalized);

            // search unmatched if there is anything.
            // Search the remaining text without punctuation, then without punctuation and without Niqqud.
            if (unMatchedTextLowerNormalized.Trim(_specialChar, ' ').Length > 0)
            {
                GetMatchesParallel(text, textWithoutIgnoredNiqqud, unMatchedTextLowerNormalized, ref matches,
                    allRecordings, searchByTranscriptType.TranscriptNoPunc);

                GetMatchesParallel(text, textWithoutIgnoredNiqqud, unMatchedTextNoIgnoredNiqqudNoMarkPunctTranscript,
                    ref matches, allRecordings, searchByTranscriptType.TranscriptNoNiqqudNoPunc);

                // double check if new recordings contain words that have overlap.
                RemoveOverlaps(matches);
            }

            int position = 0;
            foreach (KeyValuePair<int, TextRecordingItem> match in matches)
            {
                // Add any text before matched text.
                if (position <= match.Key)
                {
                    if (position < match.Key)
                    {
                        string textBefore = text.Substring(position, match.Key - position);
                        if (!string.IsNullOrEmpty(textBefore))
                            synthItems.Add(new TextRecordingItem(textBefore));
                    }

                    synthItems.Add(match.Value);
                    position = match.Key + match.Value.Text.Length;
                }
            }

            // Add any text after matched text.
            if (position < text.Length)
                synthItems.Add(new TextRecordingItem(text.Substring(position, text.Length - position)));

            return synthItems;
        }

        /// <summary>
        /// Searches for text recordings that match sub-strings in the supplied text and merges them into the matches.
        /// </summary>
        /// <param name="text">The original text.</param>
        /// <param name="originalTextNoNiqqud">The original text without ignored Niqqud.</param>
        /// <param name="normalizedTextLower">The text to search.</param>
        /// <param name="matches">The matches found so far, keyed by position.</param>
        /// <param name="allRecordings">The recordings to search.</param>
        /// <param name="searchBy">How the recording transcripts are compared.</param>
        static void GetMatchesParallel(string text, string originalTextNoNiqqud, string normalizedTextLower,
            ref SortedDictionary<int, TextRecordingItem> matches, IEnumerable<RecordingItem> allRecordings,
            searchByTranscriptType searchBy)
        {
            var subMatches = new BlockingCollection<SortedDictionary<int, TextRecordingItem>>();

            // Perform the search for each recording into its own Dictionary
            allRecordings
                .AsParallel()
                .ForAll(x =>
                {
                    subMatches.Add(AddMatchingRecord(text, originalTextNoNiqqud, normalizedTextLower, x, searchBy));
                }); // each of these is found in parallel

            // Combine all sub matches perfect words have priority and longest should win
            var bestMatches =
                from s in subMatches.SelectMany(x => x)
                group s by s.Key;

            foreach (var pair in bestMatches)
            {
                var match = pair.Key;

                foreach (var matchList in pair)
                {
                    //Pick the best match
                    var firstBestMatch = pair
                        .OrderByDescending(x => x.Value.Text.Length) // Get the longest passage
                        .ThenBy(x => x.Value.Recording.Transcript) // Then by transcript
                        .ThenBy(x => x.Value.Recording.IsInZip) // Get the local file first
                        .ThenByDescending(x => x.Value.Recording.Mp3FileName.Length) // Get the longest file name length
                        .ThenByDescending(x => x.Value.Recording.Mp3FileName) // Get the alpha file desc
                        .OrderByDescending(x => x.Value.GetNiqqudScore()) // then finally re-sort by most common Niqqud, keeping the order above for ties
                        .First();

                    if (!matches.ContainsKey(match) || matches[match].Text.Length < firstBestMatch.Value.Text.Length ||
                        matches[match].GetNiqqudScore() < firstBestMatch.Value.GetNiqqudScore())
                        matches[match] = firstBestMatch.Value;
                }
            }
        }

        private static string ReplaceMatchedTextWithSpecialCharacter(string textLower,
            SortedDictionary<int, TextRecordingItem> matches)
        {
            string unMatchedTextLowerNormalized = textLower;
            // Replace matched text with special character.
            foreach (KeyValuePair<int, TextRecordingItem> match in matches)
            {
                string specialText = "";
                foreach (string matchWord in match.Value.Text.Split(' '))
                    specialText += new string(_specialChar, matchWord.Length) + " ";

                specialText = specialText.Remove(specialText.Length - 1, 1);
                unMatchedTextLowerNormalized = unMatchedTextLowerNormalized.Remove(match.Key, match.Value.Text.Length);
                unMatchedTextLowerNormalized = unMatchedTextLowerNormalized.Insert(match.Key, specialText);
            }

            return unMatchedTextLowerNormalized;
        }

        private static void RemoveOverlaps(SortedDictionary<int, TextRecordingItem> matches)
        {
            List<KeyValuePair<int, TextRecordingItem>> removeMatches =
                new List<KeyValuePair<int, TextRecordingItem>>();

            for (int i = 0; i < matches.Count; i++)
            {
                KeyValuePair<int, TextRecordingItem> firstMatch = matches.ElementAt(i);
                if (!removeMatches.Contains(firstMatch))
                {
                    for (int j = i + 1;
                        j < matches.Count;
                        j++)
                    {
                        KeyValuePair<int, TextRecordingItem> secondMatch = matches.ElementAt(j);
                        if (!removeMatches.Contains(secondMatch))
                        {
                            if (firstMatch.Key + firstMatch.Value.Text.Length <= secondMatch.Key)
                                break;

                            if (firstMatch.Value.Text.Length < secondMatch.Value.Text.Length)
                                removeMatches.Add(firstMatch);
                            else if (firstMatch.Value.Text.Length > secondMatch.Value.Text.Length)
                                removeMatches.Add(secondMatch);
                            else if (firstMatch.Value.GetNiqqudScore() < secondMatch.Value.GetNiqqudScore())
                                removeMatches.Add(firstMatch);
                            else
                                removeMatches.Add(secondMatch);
                        }
                    }
                }
            }

            foreach (KeyValuePair<int, TextRecordingItem> match in removeMatches)
                matches.Remove(match.Key);
        }

        private static SortedDictionary<int, TextRecordingItem> AddMatchingRecord(string originalText, string originalTextNoNiqqud,
            string unMatchedTextLowerNormalized, RecordingItem recording, searchByTranscriptType searchType)
        {
            SortedDictionary<int, TextRecordingItem> syntheticMatches = new SortedDictionary<int, TextRecordingItem>();

            string transcript = recording.Transcript;
            switch (searchType)
            {
                case searchByTranscriptType.TranscriptNoPunc:
                    transcript = RecordingItem.ReplaceMultipleSpaces(RecordingItem
                        .RemovePunctuation(transcript));
                    break;
                case searchByTranscriptType.TranscriptNoNiqqud:
                    transcript = Characters.RemoveIgnoredDiacritics(transcript);
                    break;
                case searchByTranscriptType.TranscriptNoNiqqudNoPunc:
                    transcript =
                        RecordingItem.ReplaceMultipleSpaces(Characters.RemoveIgnoredDiacritics(
                            recording.TranscriptNoPunctuation));
                    break;
            }

            if (!string.IsNullOrWhiteSpace(transcript))
            {
                int startIndex = 0;
                int findIndex = -1;
                while ((findIndex = unMatchedTextLowerNormalized.IndexOf(transcript.ToLower(), startIndex)) != -1)
                {
                    if (VerifyMatchesWholeWord(unMatchedTextLowerNormalized, transcript, findIndex))
                    {
                        // now try to match the recording to a portion of this->Text
                        string originalTranscript;
                        int matchIndex = findIndex;
                        switch (searchType)
                        {
                            case searchByTranscriptType.TranscriptNoNiqqud:
                            case searchByTranscriptType.TranscriptNoNiqqudNoPunc:
                                originalTranscript = GetOriginalTranscriptMatch(originalText,
                                    originalTextNoNiqqud.ToLower(), ref matchIndex, transcript);
                                break;
                            default:
                                originalTranscript =
                                    GetOriginalTranscriptMatch(originalText, originalText.ToLower(), ref matchIndex,
                                        transcript);
                                break;
                        }

                        if (searchType == searchByTranscriptType.TranscriptNoNiqqud ||
                            searchType == searchByTranscriptType.TranscriptNoNiqqudNoPunc)
                        {
                            if (IsNiqqudContradictory(recording, originalTranscript))
                            {
                                startIndex = findIndex + transcript.Length;

                                continue;
                            }
                        }

                        if (matchIndex != -1)
                        {
                            if (!syntheticMatches.ContainsKey(matchIndex) ||
                                originalTranscript.Length >= syntheticMatches[matchIndex].Text.Length)
                            {
                                TextRecordingItem textAndRecording = new TextRecordingItem(originalTranscript, recording);
                                if (syntheticMatches.ContainsKey(matchIndex))
                                {
                                    if (textAndRecording.GetNiqqudScore() > syntheticMatches[matchIndex].GetNiqqudScore())
                                        syntheticMatches[matchIndex] = textAndRecording;
                                }
                                else
                                    syntheticMatches[matchIndex] = textAndRecording;
                            }
                        }
                    }

                    startIndex = findIndex + transcript.Length;
                }
            }

            return syntheticMatches;
        }

        private static bool IsNiqqudContradictory(RecordingItem recording, string originalTranscript)
        {
            return
                Characters.RemoveIgnoredDiacritics(originalTranscript) != originalTranscript &&
                Characters.RemoveIgnoredDiacritics(recording.Transcript) != recording.Transcript &&
                !Characters.DoStringsMatchByNiqqud(Characters.ReplaceEquivalentDiacritics(originalTranscript),
                    Characters.ReplaceEquivalentDiacritics(recording.Transcript));
        }

        private static string GetOriginalTranscriptMatch(string originalText, string textLower, ref int findIndex,
            string transcript)
        {
            IEnumerable<string> unmatchedWords = textLower.Split(' ').Where(x => !string.IsNullOrWhiteSpace(x));
            List<string> transcriptWords = transcript.ToLower().Split(' ').ToList();

            int textPosition = 0; // index position in original text
            int startMatch = -1;
            int endMatch = -1;
            int startIndex = findIndex;

            foreach (string word in unmatchedWords)
            {
                int index = textLower.IndexOf(word);
                if (index >= 0)
                {
                    textLower = textLower.Remove(0, index);
                    textPosition += index;
                }

                if (textPosition >= findIndex)
                {
                    if (word.Contains(transcriptWords.First()))
                    {
                        if (startMatch == -1)
                        {
                            startMatch = textPosition;
                            findIndex = startMatch;
                        }

                        transcriptWords.RemoveAt(0);
                    }
                    else
                    {
                        if (startMatch >= 0)
                        {
                            startMatch = -1;
                            findIndex = startIndex;
                            transcriptWords = transcript.ToLower().Split(' ').ToList();
                        }
                    }
                }

                textPosition += word.Length;
                textLower = textLower.Remove(0, word.Length);

                if (transcriptWords.Count == 0)
                {
                    while (textLower.IndexOfAny(Characters.Punctuation) == 0)
                    {
                        textLower = textLower.Remove(0, 1);
                        textPosition += 1;
                    }

                    endMatch = textPosition - 1;
                    break;
                }
            }

            string originalTranscript = "";
            if (startMatch >= 0)
            {
                int lastSpace = endMatch;
                while (lastSpace + 1 < originalText.Length && originalText[lastSpace + 1] != ' ')
                    lastSpace++;

                while (lastSpace + 1 < originalText.Length && originalText[lastSpace + 1] == ' ')
                    lastSpace++;

                originalTranscript = originalText.Substring(startMatch, (lastSpace - startMatch) + 1);
            }
            else
                findIndex = -1;

            return originalTranscript;
        }

        enum searchByTranscriptType
        {
            Transcript,
            TranscriptNoPunc,
            TranscriptNoNiqqud,
            TranscriptNoNiqqudNoPunc
        };


        private static bool VerifyMatchesWholeWord(string text, string recordingTranscipt, int findIndex)
        {
            int length = recordingTranscipt.Length;
            if (findIndex > 0)
            {
                char prevChar = text[findIndex - 1];
                return (Characters.IsSpace(prevChar) | Characters.IsPunctuation(prevChar)) &&
                       IsLetterAfterWhiteSpace(text, length, findIndex);
            }

            return IsLetterAfterWhiteSpace(text, length, findIndex);
        }

        private static bool IsLetterAfterWhiteSpace(string text, int length, int findIndex)
        {
            if (text.Length <= findIndex + length)
                return true;

            {
                for (int i = findIndex + length; i < text.Length; i++)
                {
                    char nextChar = text[i];
                    if (Characters.IsSpace(nextChar))
                        return true;
                    if (Characters.IsPunctuation(nextChar))
                        continue;
                    return false;
                }

                return true;
            }
        }
    }
}

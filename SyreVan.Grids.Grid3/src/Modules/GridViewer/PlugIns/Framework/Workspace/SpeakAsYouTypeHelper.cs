/*
 * Turns typing and caret position into speech for a symbol text box. SpeakAsYouType uses the
 * speech settings and the text just typed to decide whether to voice the finished sentence, the
 * finished word or the typed text itself. For sentences and words, the spoken text is the tail
 * before the caret joined with the new input. Speak chooses either the selection or the unit
 * around the caret and passes it to the speech service. It turns reported word progress into
 * highlights in the text box, and optionally on a secondary display, and can then move the caret
 * past the spoken span.
 */
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;
using SyreVan.Text;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace
{
    public static class SpeakAsYouTypeHelper
    {
        /// <summary>
        /// The checks run in the order sentence, word, letter, so input that closes both a sentence
        /// and a word is voiced as the sentence when that setting is on. unit is always assigned,
        /// and falls back to Character when nothing applies and the result is null.
        /// </summary>
        public static TextBase SpeakAsYouType(SpeechSettings speechSettings, TextBase currentTextUpToCaret, TextBase text, out MoveInsertionPointUnit unit)
        {
            if(speechSettings.SpeakSentences)
            {
                var speakAsYouTypeText = FindSpeakAsYouTypeText(text, currentTextUpToCaret, Characters.IsSentencePunctuation);
                if(speakAsYouTypeText != null)
                {
                    unit = MoveInsertionPointUnit.Sentence;
                    return speakAsYouTypeText;
                }
            }
            if(speechSettings.SpeakWords)
            {
                var speakAsYouTypeText = FindSpeakAsYouTypeText(text, currentTextUpToCaret, c => !Characters.IsAlphanumeric(c));
                // A word is spoken only if the built text holds at least one alphanumeric
                // character, so a second space or punctuation mark typed after other delimiters
                // produces no word.
                if(speakAsYouTypeText != null && speakAsYouTypeText.Text.ToCharArray().Any(Characters.IsAlphanumeric))
                {
                    unit = MoveInsertionPointUnit.Word;
                    return speakAsYouTypeText;
                }
            }
            if(speechSettings.SpeakLetters && !TextBase.IsNullOrEmpty(text))
            {
                unit = MoveInsertionPointUnit.Character; 
                return text;
            }

            unit = MoveInsertionPointUnit.Character;
            return null;
        }

        private static TextBase FindSpeakAsYouTypeText(TextBase text, TextBase currentTextUpToCaret, Func<char, bool> isDelimiter)
        {
            // Returns null unless the new input itself contains a delimiter, so only input that
            // closes a unit triggers speech.
            if(text.Text.ToCharArray().Any(isDelimiter))
            {
                if(currentTextUpToCaret.Text.ToCharArray().Any(isDelimiter))
                {
                    // Keeps only what follows the last delimiter before the caret. For example,
                    // with '.' as a delimiter, "Hi. Yo" gives index 3 and the tail " Yo". With no
                    // delimiter, the whole text up to the caret is kept.
                    currentTextUpToCaret = currentTextUpToCaret.Substring(currentTextUpToCaret.Text.ToCharArray().LastIndexWhere(isDelimiter));
                }
                // The result is a fresh Document, so neither argument is edited; the new input is
                // cloned before it is inserted at the end.
                var document = new Document();
                document.Append(currentTextUpToCaret);
                DocumentController.Insert(document, document.Text.Length, text.Clone());
                return document;
            }
            return null;
        }

        /// <summary>
        /// Returns the index just after the last matching element, computed as the element count
        /// minus the length of the trailing run of non-matching elements. It throws when nothing
        /// matches, which is why the caller tests Any first.
        /// </summary>
        private static int LastIndexWhere<T>(this IEnumerable<T> sequence, Func<T, bool> predicate)
        {
            if(!sequence.Any(predicate)) 
            {
                throw new Exception();
            }

            return sequence.Count() - sequence.Reverse().TakeWhile(c => !predicate(c)).Count();
        }

        /// <summary>
        /// Defaults to the whole document when no selection is used and unit is None. Word indices
        /// from the speech service are relative to spokenText, so offset shifts them into document
        /// positions for highlighting.
        /// </summary>
        public static void Speak(CommandExecutionContext context, SymbolTextBoxViewModel textBox, MoveInsertionPointUnit unit, bool moveCaret, bool trySelectedTextFirst, bool writeToSecondScreen)
        {
            var doc = textBox.Document;
            var plainText = doc.Text;
            var spokenText = textBox.Document as TextBase;
            var end = spokenText.Text.Length - 1;
            int offset = 0;

            TextBase selectedText = null;
            int selectionIndex = 0;

            if (textBox.Controller.HasSelection)
            {
                // The anchor and the insertion point can lie either way round, so the span runs
                // from the smaller position to the larger.
                selectionIndex = Math.Min(textBox.Controller.InsertionPoint, textBox.Controller.SelectionAnchor.Value);

                selectedText = doc.Substring(selectionIndex, Math.Max(textBox.Controller.InsertionPoint, textBox.Controller.SelectionAnchor.Value) - selectionIndex);
            }

            // A selection with no letter or digit is ignored, and the unit around the caret is
            // used instead.
            if (trySelectedTextFirst && selectedText != null && selectedText.Text.ToCharArray().Any(c => Char.IsLetterOrDigit(c)))
            {
                spokenText = selectedText;
                offset = selectionIndex;
                end = offset + spokenText.Text.Length - 1;
            }
            else if(unit != MoveInsertionPointUnit.None)
            {
                var currentInsertionPoint = GetForwardInsertionPoint(textBox.Controller.InsertionPoint, plainText);
                // Breaks are searched around the point returned by GetForwardInsertionPoint rather
                // than around the raw caret.
                offset = BreakFinder.GetNextBreak(plainText, currentInsertionPoint, Direction.Backward, unit);
                end = BreakFinder.GetNextBreak(plainText, currentInsertionPoint, Direction.Forward, unit);
                // Steps back one unit at a time while the span holds no letter or digit, such as a
                // run of spaces or punctuation, and stops at the document start.
                while (offset > 0 && !plainText.Substring(offset, end - offset).ToCharArray().Any(c => Char.IsLetterOrDigit(c)))
                {
                    end = offset;
                    offset = BreakFinder.GetNextBreak(plainText, offset, Direction.Backward, unit);
                }
                spokenText = doc.Substring(offset, end - offset);
            }

            var dispatcher = ServiceContainer.GlobalInstance.GetService<IDispatcher>();
            bool textChangedSinceSpeakingStarted = false;
            var options = new SpeechLanguageOptions(context.GridViewer);
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            int speechSpeed = speechService.PublicSpeed;
            var display = ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>();
     
            if(writeToSecondScreen) 
            {
                // The secondary display first receives the whole spoken text with a starting
                // index, then a WordIndexChange for each word the speech callback reports.
                display.SendText(spokenText, spokenText, MoveInsertionPointUnit.Sentence, new StartingWordIndexChange(), options, speechSpeed, false);
            }

            speechService.Speak(
                spokenText.Text,
                context.GridViewer.GridSet.Locale.Settings,
                (startWordIndex, endWordIndex) =>
                {
                    // Highlighting runs on the UI thread. plainText was captured before speaking,
                    // so any edit since then sets the shared flag and clears the highlight once,
                    // and every later callback returns early.
                    dispatcher.InvokeOnUIThread(()=>
                    {
                        // text changed since speaking started, don't try to highlight things
                        if(textChangedSinceSpeakingStarted)
                        {
                            return;
                        }
                        if (plainText != textBox.Document.Text)
                        {
                            textChangedSinceSpeakingStarted = true;
                            // clear the highlight - the other ways it could be cleared are no longer possible
                            textBox.Controller.Highlight(null, null);
                        }
                        else
                        {
                            textBox.Controller.Highlight(startWordIndex + offset, endWordIndex + offset);
                        }

                    }, false);

                    if(writeToSecondScreen) 
                    {
                        display.SendText(spokenText, spokenText, MoveInsertionPointUnit.Sentence, new WordIndexChange(startWordIndex), options, speechSpeed, false);
                    }
                });

            context.GridViewer.CurrentWorkspacePlugIn.OnTextSpoken(spokenText, unit);

            if(moveCaret)
            {
                dispatcher.InvokeOnUIThread(() =>
                {
                    // In the unit path, end is the break after the spoken span. The loop then
                    // steps over whitespace in the captured text, stopping one short of its last
                    // character.
                    textBox.Controller.InsertionPoint = end;
                    while(textBox.Controller.InsertionPoint < plainText.Length - 1 && Char.IsWhiteSpace(plainText[textBox.Controller.InsertionPoint]))
                    {
                        textBox.Controller.InsertionPoint++;
                    }
                });
            }
        }

        /// <summary>
        /// Scans forward from the caret past characters that are neither alphanumeric nor
        /// punctuation. Sentence punctuation returns its own index, while other alphanumerics or
        /// punctuation return the index after them; for example, caret 0 in "  cat" returns 3. If
        /// no character qualifies, the caret is returned unchanged.
        /// </summary>
        private static int GetForwardInsertionPoint(int currentInsertionPoint, string text)
        {
            for (var i = currentInsertionPoint; i < text.Length; i++)
            {
                if (Characters.IsSentencePunctuation(text[i]))
                {
                    return i;
                }
                if (Characters.IsAlphanumeric(text[i]) || Characters.IsPunctuation(text[i]))
                {
                    return i + 1;
                }
            }

            return currentInsertionPoint;
        }


    }
}

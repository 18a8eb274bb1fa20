/*
 * Builds the editor rows for a word list command parameter: a text block bound to a short summary
 * of the list and, when a grid editor exists, an Edit button. The word list is never stored. It is
 * fetched through the supplied delegate each time a summary is built, so the summary follows the
 * current list. When Edit's window closes, the summary is announced as changed and FinishedEditing
 * is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class WordListCommandParameterEditorViewModel : ViewModelBase
    {
        private readonly CommandViewModel _command;
        private readonly Func<WordList> _getWordList;

        private readonly GridEditorViewModelBase _gridEditorViewModel;
        private readonly List<CommandParameterEditorViewModelBase> _items;

        /// <summary>
        /// A collection of property editing view models.
        /// </summary>
        public IEnumerable<CommandParameterEditorViewModelBase> Items { get { return _items; } }

        #region Events

        public event EventHandler FinishedEditing;

        #endregion

        #region Public Static Properties

        public static string NoWords => StringTranslator.T("(no words)", "Word List Editor");

        /// <summary>
        /// Bullets each sample word and joins the bullets with line breaks; a null sample, from a
        /// missing or empty list, falls back to NoWords. Six words, for example, give three bullet
        /// lines, and the last one ends in "(3 more words)".
        /// </summary>
        public string WordListSummary => GetSampleWords(StringTranslator.T("({0} more words)", "Word List Editor"))?.Select(x => " • " + x).Aggregate((a, b) => a + "\n" + b) ?? NoWords;

        #endregion
        
        public WordListCommandParameterEditorViewModel(CommandViewModel command, Func<WordList> getWordList)
        {
            _command = command;
            _getWordList = getWordList;
            _items = new List<CommandParameterEditorViewModelBase>();

            // Add a text block with a summary of the word list
            _items.Add(new TextBlockCommandParameterEditorViewModel(() => WordListSummary));

            _gridEditorViewModel = command.EditingContext.GridEditor;
            // Edit dereferences _gridEditorViewModel, so the button that calls it is only added
            // when a grid editor exists.
            if (_gridEditorViewModel != null)
            {
                // Add a button to edit the word list
                _items.Add(new ButtonCommandParameterEditorViewModel(Edit, StringTranslator.T("Edit", "Prediction"), ButtonCommandParameterEditorViewModel.ButtonIcons.Edit));
            }
        }

        #region Public Methods

        /// <summary>
        /// Gets the text to display in the summary for this word list.
        /// </summary>
        public string GetSummary(string introText)
        {
            // Uses a sentence-style format rather than WordListSummary's bracketed one, and
            // returns null, not just the intro text, when there are no words.
            var sampleWords = GetSampleWords(StringTranslator.T("and {0} more words", "Word List Editor"));
            return sampleWords == null ? null : introText + " " + string.Join(", ", sampleWords);
        }

        #endregion

        #region Private Methods

        private async void Edit()
        {
            // Show the list inside a special window
            await WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(_getWordList?.Invoke(), _gridEditorViewModel.Parent, _gridEditorViewModel.EditingContext, null);

            // This runs only after the awaited window closes, because the list may have changed
            // while it was open.
            NotifyOfPropertyChange("WordListSummary");
            FinishedEditing?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<string> GetSampleWords(string moreFormatString)
        {
            var wordList = _getWordList?.Invoke();
            if (wordList?.Items.Any() != true)
                return null;

            // At most four words are shown. With five or more, three are taken and the last one
            // carries the count of the rest: 7 items show 3 words plus "(4 more words)".
            var hasMoreThan4 = wordList.Items.Count > 4;
            var result = wordList.Items.Take(hasMoreThan4 ? 3 : 4).Select(x => CutOff(x.Text.Text.Trim(), 15)).ToArray();
            if (hasMoreThan4)
                result[result.Length - 1] += " " + string.Format(moreFormatString, wordList.Items.Count - 3);
            return result;
        }

        private static string CutOff(string text, int maxLength)
        {
            // A 20-character word keeps its first 15 characters, trimmed, plus "..."; a word of 15
            // characters or fewer is returned unchanged.
            if (text.Length > maxLength)
                return text.Substring(0, maxLength).Trim() + "...";
            return text;
        }

        #endregion
    }
}

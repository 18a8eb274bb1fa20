/*
 * Undoable edit of a word list that takes a snapshot of the items and sorting at construction.
 * Undo restores that snapshot, and redo reapplies the edited state. Changes made to the live list
 * between construction and the first Execute are what that Execute keeps.
 */
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class WordListEditAction : GridEditAction
    {
        private readonly WordList _wordList;
        private readonly WordList _original;
        private WordList _edited;

        public WordList Original => _original;

        public WordListEditAction(WordList wordList)
        {
            _wordList = wordList;
            _original = _wordList.Clone();
        }

        protected override void OnExecute()
        {
            // On the first execute _edited is null, so the list is reapplied from a clone of
            // itself.
            if (_edited == null)
            {
                ReplaceWordList(_wordList, _wordList.Clone());
                return;
            }
            _wordList.Sorting = _edited.Sorting;
            ReplaceWordList(_wordList, _edited);
        }

        protected override void OnUndo()
        {
            // The current contents are saved before the original is restored, so a later Execute
            // can redo them.
            _edited = _wordList.Clone();
            _wordList.Sorting = _original.Sorting;
            ReplaceWordList(_wordList, _original);
        }

        private void ReplaceWordList(WordList wordList, WordList newList)
        {
            wordList.Items.AddRange(newList.Items, replaceItems: true);
        }
    }
}

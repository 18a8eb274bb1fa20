/*
 * Undoable edit that puts a new picture symbol into a text controller and reports each change
 * through an optional callback. Execute and preview both set the symbol and keep the undo delegate
 * that SetSymbol returns. Undo runs that delegate once and reports the old symbol, read from the
 * word-list item at construction. A preview stays subscribed to InsertionPointChanging, so moving
 * the insertion point before execution rolls it back.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.EditActions
{
    public class ChangeSymbolEditAction : GridEditAction
    {
        #region Fields
        private readonly Controller _controller;
        private readonly GridEditingContext _context;
        private readonly WordListItemViewModel _wordListItem;
        /// <summary>
        /// Cleared before it is run, so a second undo leaves the controller untouched.
        /// </summary>
        private Action _undoSetSymbol;
        private readonly ISymbol _oldSymbol;
        private readonly ISymbol _newSymbol;
        private readonly Action<WordListItemViewModel, ISymbol, bool> _saveCallback;
        #endregion Fields

        #region Constructors
        public ChangeSymbolEditAction(Controller controller, GridEditingContext context, WordListItemViewModel item, ISymbol symbol, Action<WordListItemViewModel, ISymbol, bool> saveCallback = null)
        {
            _controller = controller;
            _context = context;
            _wordListItem = item;
            _saveCallback = saveCallback;

            if (item != null)
                _oldSymbol = item.ImageSymbol;

            _newSymbol = symbol;
        }
        #endregion Constructors

        #region Methods
        protected override void OnExecute()
        {
            Executeinternal(false);
        }

        protected override void OnExecutePreview()
        {
            Executeinternal(true);
        }

        /// <summary>
        /// A preview subscribes so that a caret move can cancel it; a real execution unsubscribes,
        /// so a previewed-then-executed action is not rolled back.
        /// </summary>
        private void Executeinternal(bool isPreview)
        {
            if (_controller != null)
            {
                _undoSetSymbol = _controller.SetSymbol(_newSymbol);

                if (isPreview)
                    _controller.InsertionPointChanging += OnInsertionPointChanging;
                else
                    _controller.InsertionPointChanging -= OnInsertionPointChanging;
            }

            _saveCallback?.Invoke(_wordListItem, _newSymbol, isPreview);
        }

        protected override void OnUndo()
        {
            UndoInternal(false);
        }

        protected override void OnUndoPreview()
        {
            UndoInternal(true);
        }

        private void UndoInternal(bool isPreview)
        {
            if (_undoSetSymbol != null)
            {
                var tempSetSymbol = _undoSetSymbol;
                _undoSetSymbol = null;
                tempSetSymbol();
            }

            if (_controller != null)
                _controller.InsertionPointChanging -= OnInsertionPointChanging;

            _saveCallback?.Invoke(_wordListItem, _oldSymbol, isPreview);
        }

        /// <summary>
        /// Detaches first so it fires only once, then reverts only a preview that was never
        /// executed.
        /// </summary>
        private void OnInsertionPointChanging(object sender, EventArgs e)
        {
            if (_controller != null)
                _controller.InsertionPointChanging -= OnInsertionPointChanging;

            if (HasPreviewed && !HasExecuted)
                UndoInternal(true);
        }
        #endregion Methods
    }
}

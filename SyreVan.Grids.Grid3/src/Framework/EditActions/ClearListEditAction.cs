using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

namespace SyreVan.Grids.Grid3.Framework.EditActions
{
    /// <summary>
    /// Provides an undoable action to clear a list.
    /// </summary>
    public class ClearListEditAction<TTarget, TListItem> : EditAction<TTarget>
    {
        private readonly IList<TListItem> _list;
        private readonly TListItem[] _oldItems;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="list">The list to clear</param>
        public ClearListEditAction(IList<TListItem> list)
        {
            _list = list;
            _oldItems = _list.ToArray();
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        protected override void OnExecute()
        {
            _list.Clear();
        }

        /// <summary>
        /// Undoes the action.
        /// </summary>
        protected override void OnUndo()
        {
            _list.Clear();

            foreach (TListItem item in _oldItems)
            {
                _list.Add(item);
            }
        }
    }
}

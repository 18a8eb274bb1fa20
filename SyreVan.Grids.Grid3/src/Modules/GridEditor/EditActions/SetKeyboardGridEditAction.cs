/*
 * Undoable edit that sets which grid the grid set uses as its keyboard. It stores the previous
 * name when executed and writes it back on undo, and it reports no thumbnails to invalidate.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class SetKeyboardGridEditAction : GridEditAction
    {
        private readonly string _newKeyboardGridName;
        private string _oldKeyboardGridName;

        public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();

        public SetKeyboardGridEditAction(string newKeyboardGridName)
        {
            _newKeyboardGridName = newKeyboardGridName;
        }

        protected override void OnExecute()
        {
            // Read at execute time rather than at construction, so it reflects the state just
            // before this edit; undo before any execute would write null.
            _oldKeyboardGridName = this.Target.GridSet.KeyboardGridName;
            this.Target.GridSet.KeyboardGridName = _newKeyboardGridName;
        }

        protected override void OnUndo()
        {
            this.Target.GridSet.KeyboardGridName = _oldKeyboardGridName;
        }
    }
}

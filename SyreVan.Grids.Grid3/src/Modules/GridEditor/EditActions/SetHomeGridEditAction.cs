/*
 * Undoable edit that changes the grid set's home grid by name. The previous name is captured at
 * execute time so that undo can put it back. This change never invalidates any thumbnails.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class SetHomeGridEditAction : GridEditAction
    {
        private readonly string _newHomeGridName;
        private string _oldHomeGridName;

        public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();

        public SetHomeGridEditAction(string newHomeGridName)
        {
            _newHomeGridName = newHomeGridName;
        }

        protected override void OnExecute()
        {
            // Captured on every execute, so a redo after undo records the value current at that
            // moment.
            _oldHomeGridName = this.Target.GridSet.HomeGridName;
            this.Target.GridSet.HomeGridName = _newHomeGridName;
        }

        protected override void OnUndo()
        {
            this.Target.GridSet.HomeGridName = _oldHomeGridName;
        }
    }
}

/*
 * Workspace content that sends keys through the computer-control implementation's key sender and
 * exposes no text context.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    class ComputerControlKeyboardWorkspaceContent : SendKeysWorkspaceContent
    {
        public override TextContext TextContext => null;

        public ComputerControlKeyboardWorkspaceContent(IComputerControlImplementation computerControl, IGridViewer gridViewer)
            : base(gridViewer)
        {
            // The key sender is taken once at construction, and the getter-only property cannot
            // change afterwards.
            KeySender = computerControl.KeySender;
        }

        protected override IKeySender KeySender { get; }
    }
}

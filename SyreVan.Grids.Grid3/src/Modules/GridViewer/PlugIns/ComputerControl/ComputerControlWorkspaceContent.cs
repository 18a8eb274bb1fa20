/*
 * Workspace content that sends keys through a SnoopingKeySender, so the text typed into the
 * current window is also kept and exposed as a TextContext. The sender and its TextChanged
 * subscription are registered as disposables, so both are released with this content. Each change
 * of the sender's text is passed on through RaiseTextChanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl.PlugInModelViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Text;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    class ComputerControlWorkspaceContent : SendKeysWorkspaceContent
    {
        readonly SnoopingKeySender _snoopingKeySender;

        protected override IKeySender KeySender => _snoopingKeySender;

        public override TextContext TextContext
        {
            get
            {
                var text = _snoopingKeySender.Text;
                // A null snooped text yields a null context rather than an empty one.
                return text is null ? null : new TextContext(DocumentController.CreateTextBase(text));
            }
        }

        public ComputerControlWorkspaceContent(IComputerControlImplementation computerControl, IGridViewer gridViewer)
            : base(gridViewer)
        {
            _snoopingKeySender = AddDisposable(new SnoopingKeySender(computerControl, computerControl.Windows));
            AddDisposableEventHandler(
               h => _snoopingKeySender.TextChanged += h,
               h => _snoopingKeySender.TextChanged -= h,
               HandleTextChanged);
        }

        void HandleTextChanged(object sender, EventArgs e)
        {
            RaiseTextChanged();
        }
    }
}

/*
 * Saves the plug-in's dialled number and restores it through SetNumber with fromPhone false, so a
 * restore while the line is ringing is ignored and a null saved number becomes empty.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.PlugIns;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhonePlugInState : WorkspacePlugInState<PhonePlugIn>
    {
        #region Properties

        private string Number { get; set; }

        #endregion Properties

        #region Protected Methods

        protected override void OnCopyFrom(PhonePlugIn plugIn) => Number = plugIn.Number;

        protected override void OnApplyTo(PhonePlugIn plugIn) => plugIn.SetNumber(Number, false);

        #endregion Protected Methods
    }
}

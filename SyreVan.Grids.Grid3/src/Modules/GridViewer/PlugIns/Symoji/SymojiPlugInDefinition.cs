/*
 * Describes the Symoji plug-in. When the Symoji animation library is available, it registers an
 * animation live cell for the library's one animation and a mute-sound live cell. It always
 * creates the command handler, and it builds SymojiPlugIn instances bound to the Symoji scheme.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Symoji;
using SyreVan.Grids.Storage.PlugIns.Symoji.LiveCells;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji
{
    public class SymojiPlugInDefinition : PlugInDefinitionBase<SymojiPlugIn>
    {
        private readonly string _schemeName = KnownPictureLibraryIds.Symoji;

        public SymojiPlugInDefinition()
        {
            var library = AnimationSymbolLibrary.Instance(_schemeName);
            if (library != null)
            {
                // The library found in the constructor is captured by the lambda. Single() runs
                // each time a cell is built and throws unless the library has exactly one
                // animation id.
                RegisterLiveCell(SymojiLiveCellInfo.Instance, (plugIn, parameters) => new AnimationLiveCellViewModel(SymojiLiveCellInfo.Instance.CellSubType, AnimationSymbolLibrary.GetAnimationIds(library).Single(), _schemeName, plugIn, parameters.Style,
                    parameters.Model?.CaptionAndImage));
                // A missing Model passes null content, and the mute view model accepts a null
                // plug-in.
                RegisterLiveCell(SymojiMuteSoundLiveCellInfo.Instance, (plugIn, parameters) => new SymojiMuteImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
            }

            CommandHandler = new SymojiCommandHandler(this);
        }

        public override string ID => "Symoji";

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new SymojiPlugIn(this, gridViewer, _schemeName);
        }

        public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.LorreRa;
    }
}

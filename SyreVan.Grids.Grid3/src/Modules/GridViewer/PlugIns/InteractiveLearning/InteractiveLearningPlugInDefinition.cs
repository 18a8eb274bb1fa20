/*
 * Registers the interactive-learning plug-in with the plug-in framework: its ID, the platforms it
 * is offered on, a command handler built around this definition, and a factory for animation live
 * cells. Each created InteractiveLearningPlugIn and each live cell gets the same scheme name,
 * taken from the interactive-learning picture library id.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning;
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.InteractiveLearning
{
    public class InteractiveLearningPlugInDefinition : PlugInDefinitionBase<InteractiveLearningPlugIn>
    {
        private readonly string _schemeName = KnownPictureLibraryIds.InteractiveLearning;

        public InteractiveLearningPlugInDefinition()
        {
            // When parameters.Model is null, the sub-sub-type and caption and image are passed on
            // as null.
            RegisterLiveCell(
                AnimationLiveCellInfo.Instance,
                (plugIn, parameters) => new AnimationLiveCellViewModel(
                    AnimationLiveCellInfo.Instance.CellSubType,
                    parameters.Model?.ContentSubSubType,
                    _schemeName,
                    plugIn,
                    parameters.Style,
                    parameters.Model?.CaptionAndImage));

            CommandHandler = new InteractiveLearningCommandHandler(this);
        }

        public override string ID => "Interactive";


        /// <summary>
        /// plugInState is not passed on, so each plug-in is built only from this definition, the
        /// viewer and the scheme name.
        /// </summary>
        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            return new InteractiveLearningPlugIn(this, gridViewer, _schemeName);
        }

        public override EnabledPlugInSet AvailablePlugInSet =>
            EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.MedicareBionics;
    }
}

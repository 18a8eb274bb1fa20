/*
 * Registers the prediction plug-in's auto-content cell types, each with a factory for sample
 * content, then sets the command handler and creates the plug-in for a grid viewer. The Spinnaker
 * cell type is registered only when its feature flag is enabled, and the plug-in is offered in
 * every plug-in set.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Prediction.AutoContentCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction
{
	public class PredictionPlugInDefinition : PlugInDefinitionBase<PredictionPlugIn>
	{
		public PredictionPlugInDefinition()
		{
			RegisterAutoContentCell(PredictionAutoContentInfo.Instance, PredictionAutoContentSource.CreateSampleContent);

			if (GridFeatures.IsEnabled(FeatureFlags.Spinnaker))
			{
				RegisterAutoContentCell(SpinnakerAutoContentInfo.Instance, SpinnakerAutoContentSource.CreateSampleContent);
			}

			// This factory passes no grid viewer, so the source gets no sorter and both edit
			// toggles read as inactive; the factory's argument becomes thumbnailCopy.
			RegisterAutoContentCell(WordListAutoContentInfo.Instance,
				t => new WordListAutoContentSource(null, t));

			CommandHandler = new PredictionCommandHandler(this);
		}

		public override string ID
		{
			get { return "Prediction"; }
		}

		public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
		{
			return new PredictionPlugIn(this, gridViewer);
		}

		public override EnabledPlugInSet AvailablePlugInSet
		{
			get { return EnabledPlugInSet.All; }
		}
	}
}

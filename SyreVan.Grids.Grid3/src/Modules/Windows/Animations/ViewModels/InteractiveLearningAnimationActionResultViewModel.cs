/*
 * Builds the command for an interactive-learning animation action. Each call creates a new command
 * from that plug-in's AnimationActionCommandDefinition and stores the result's integer action id
 * in its parameters.
 */
using SyreVan.Grids.Storage.PlugIns.InteractiveLearning.CommandDefinitions;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Animations.ViewModels
{
	class InteractiveLearningAnimationActionResultViewModel : AnimationActionResultViewModel
	{

		public InteractiveLearningAnimationActionResultViewModel(string caption, ISymbol image, int id)
			: base(caption, image, id)
		{
		}

		public override Grids.Storage.Grid3.Common.Command CreateCommand()
		{
			var command = new Grids.Storage.Grid3.Common.Command(AnimationActionCommandDefinition.Instance);
			AnimationActionCommandDefinition.SetActionId(command.Parameters, Model);

			return command;
		}
	}
}

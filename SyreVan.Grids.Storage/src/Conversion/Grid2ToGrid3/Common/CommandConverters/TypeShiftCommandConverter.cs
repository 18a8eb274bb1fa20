/*
 * Maps the three Grid 2 shift commands to Grid 3 toggle commands, and maps shift toggles back.
 * "type.shift" toggles shift, "type.shiftlock" turns it on, and "type.clearshift" turns alt,
 * control and shift off, in that order.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
	using SyreVan.Grids.Storage.Grid3.Common;
	using SyreVan.Grids.Storage.PlugIns.Chat;
	using SyreVan.Grids.Storage.PlugIns.ComputerControl;
	using System.Collections.Generic;

	public class TypeShiftCommandConverter : CommandConverter
	{
		public override IEnumerable<string> G2CommandIds
		{
			get
			{
				yield return "type.shift";
				yield return "type.shiftlock";
				yield return "type.clearshift";
			}
		}

		public override IEnumerable<string> G3CommandIds
		{
			get
			{
				yield return "ComputerControl.Shift";
			}
		}

		protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
		{
			// Toggle shift command exists in g3 in different format. Map this instead.
			switch (g2Command.Id)
			{
				case "type.shift":
					yield return new Command(ToggleShiftCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.Toggle));
					break;
				case "type.shiftlock":
					yield return new Command(ToggleShiftCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.On));
					break;
				case "type.clearshift":
					yield return new Command(ToggleAltCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.Off));
					yield return new Command(ToggleControlCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.Off));
					yield return new Command(ToggleShiftCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.Off));
					break;
				// Ids outside the three listed produce no commands rather than an error.
				default:
					yield break;
			}
		}

		protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
		{
			// Only Toggle and On have a Grid 2 equivalent; any other action, including the Off
			// produced for "type.clearshift", yields no command.
			var action = ToggleCommandDefinition.GetToggleActionType(g3Command.Parameters);
			if (action == ToggleAction.Toggle)
			{
				yield return new Grid2.Common.Command { Id = "type.shift" };
			}
			else if (action == ToggleAction.On)
			{
				yield return new Grid2.Common.Command { Id = "type.shiftlock" };
			}
		}
	}
}

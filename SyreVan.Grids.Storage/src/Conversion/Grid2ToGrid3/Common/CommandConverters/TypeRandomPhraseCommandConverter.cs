/*
 * Converts the Grid 2 "type.random" command into a Grid 3 TypeRandomPhrase command, whose word
 * list is loaded from local data and converted to the Grid 3 format. The reverse direction
 * produces no Grid 2 command.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
	using SyreVan.Grids.Storage.Grid3.Common;
	using SyreVan.Grids.Storage.Grid3.Grids;
	using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
	using SyreVan.Grids.Storage.Services;
	using System.Collections.Generic;

	public class TypeRandomPhraseCommandConverter : CommandConverter
	{
		public override IEnumerable<string> G2CommandIds
		{
			get
			{
				yield return "type.random";
			}
		}

		public override IEnumerable<string> G3CommandIds
		{
			get
			{
				yield return "Action.TypeRandomPhrase";
			}
		}

		protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
		{
			var wordListCmd = Command.FromCommandID("Action.TypeRandomPhrase");
			ConvertParameters(g2Command.Parameters, context, wordListCmd);
			yield return wordListCmd;
		}

		protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
		{
			// Converting back yields an empty sequence, so this command has no Grid 2 form.
			yield break;
		}
		
		/// <summary>
		/// Parameter 1 gives the base name: for a value "greetings", the file "-greetings.xml" is
		/// created or loaded with resource name "-greetings", converted in the cell's grid context
		/// and stored on the command.
		/// </summary>
		private static void ConvertParameters(IReadOnlyDictionary<int, Grid2.Common.CommandParameter> g2CommandParameters, CommandConversionContext context, Command g3Command)
		{
			// The G2 command parameter contains a file name with the extension omitted and
			// this corresponds to the resource name in a word list setting's data.
			var g2WordListName = $"-{g2CommandParameters[1].Value}.xml";
			
			var g3WordList = Conversion.Grid2ToGrid3.Grids.WordListConverter.Convert(
				Grid2.Grids.WordList.CreateOrLoad(context.LocalDataSerializer, g2WordListName, $"-{g2CommandParameters[1].Value}"),
				context.CellContext.GridContext);

			TypeRandomPhraseCommandDefinition.SetWordList(g3Command.Parameters,g3WordList);
		}
	}
}

/*
 * Routes each Grid 2 command to the converter that claims its id, and routes each Grid 3 command
 * back the same way. The static constructor builds two id-to-converter tables from the factory's
 * converters. Convert first passes the Grid 2 id through CommandIdFixer, which may give several
 * ids, and runs the matching converter once per id. ConvertBack looks up the Grid 3 id directly.
 * An id with no converter gives an empty sequence.
 */
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
	/// <summary>
	/// This class handles the overall rules converting all the commands
	/// to and from Grid 2 and Grid 3.
	/// </summary>
	public static class CommandConverterHelper
	{
		private static readonly Dictionary<string, CommandConverter> _g2CommandConverters;
		private static readonly Dictionary<string, CommandConverter> _g3CommandConverters;

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so two converters claiming the same id make the
		/// type initializer fail. Null ids are skipped.
		/// </summary>
		static CommandConverterHelper()
		{
			_g2CommandConverters = new Dictionary<string, CommandConverter>();
			_g3CommandConverters = new Dictionary<string, CommandConverter>();

			foreach (var converter in CommandConverterFactory.CreateCommandConverters())
			{
				foreach (var id in converter.G2CommandIds.Where(id => id != null)) _g2CommandConverters.Add(id, converter);
				foreach (var id in converter.G3CommandIds.Where(id => id != null)) _g3CommandConverters.Add(id, converter);
			}
		}

		public static IEnumerable<Command> Convert(Grid2.Common.Command g2Command, CommandConversionContext context)
		{
			return CommandIdFixer.Fix(g2Command.Id).SelectMany(id =>
				{
					// Each fixed id overwrites the caller's g2Command.Id before its converter
					// runs, so the caller's command is changed. Because SelectMany is deferred,
					// this happens only as the result is enumerated.
					g2Command.Id = id;
					return _g2CommandConverters.ContainsKey(g2Command.Id)
					   ? _g2CommandConverters[g2Command.Id].Convert(g2Command, context)
					   : new Command[] { }; 
				});
		}

		public static IEnumerable<Grid2.Common.Command> ConvertBack(Command g3Command)
		{
			return _g3CommandConverters.ContainsKey(g3Command.Id)
				? _g3CommandConverters[g3Command.Id].ConvertBack(g3Command)
				: Enumerable.Empty<Grid2.Common.Command>();
		}
	}
}

/*
 * Declares the photo viewer's delete command as a metadata-only singleton: a fixed identifier, a
 * translated name and descriptions, the photos category and one symbol file. Instance builds the
 * object lazily and reuses it.
 */
using System.Collections.Generic;
using System.ComponentModel;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class DeleteCommandDefinition : CommandDefinition
	{
		private static DeleteCommandDefinition _instance;
		public static DeleteCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new DeleteCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.Delete"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Delete", "Photos" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Delete photo", "Photos" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Delete the photo in the photo viewer cell.", "Photos" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		/// <summary>
		/// Unlike several other photo commands in this folder, which return Asynchronous, delete
		/// reports synchronous single-activation non-blocking execution for every parameter set.
		/// </summary>
		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.SynchronousSingleActivationNonBlocking;
		}

		/// <summary>
		/// Yields one symbol file name regardless of the language argument.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "cross.wmf";
		}

		private DeleteCommandDefinition() {}
	}
}

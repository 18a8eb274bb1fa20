/*
 * Defines the command that shows a chosen photo file in the photo viewer cell. It derives from
 * OpenEmbeddedFileCommandDefinitionBase and supplies only the identifier, translated texts,
 * category, file filter and symbol. It does not override the execution type, so that comes from
 * the base. Instance creates one shared object on first use.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class OpenFileCommandDefinition : OpenEmbeddedFileCommandDefinitionBase
	{
		private static OpenFileCommandDefinition _instance;
		public static OpenFileCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new OpenFileCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.OpenFile"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "View photo file", "Photos" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Display photo from file in photo viewer cell", "Photos" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Display a photo file in the photo viewer cell.\n\nYou can browse your computer for a photo file (e.g. jpg).  The file you choose will be saved as part of the grid set.", "Photos" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		/// <summary>
		/// Restricts the file choice to the photo file type that ExternalFileType.Photos denotes.
		/// </summary>
		public override ExternalFileType FileFilter
		{
			get { return ExternalFileType.Photos; }
		}

		/// <summary>
		/// The same symbol file is returned for any language.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "photo.wmf";
		}

		private OpenFileCommandDefinition() {}
	}
}

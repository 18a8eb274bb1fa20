/*
 * Describes the command that shows photos from the user's Pictures folder in photo auto content
 * and the photo viewer. It supplies only an identifier, translated texts, a category, an execution
 * type and a symbol file. Instance creates one object on first access and shares it after that.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class MyPicturesCommandDefinition : CommandDefinition
	{
		private static MyPicturesCommandDefinition _instance;
		public static MyPicturesCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new MyPicturesCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.MyPictures"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "My pictures", "Photos" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "View photos from your Pictures folder.", "Photos" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Display photos from your Pictures folder in photos auto content and the photo viewer cell.", "Photos" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		/// <summary>
		/// Execution is asynchronous no matter which parameters arrive.
		/// </summary>
		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.Asynchronous;
		}

		/// <summary>
		/// The language argument is ignored, and the same symbol file is returned for every
		/// language.
		/// </summary>
		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "photos.wmf";
		}

		private MyPicturesCommandDefinition() {}
	}
}

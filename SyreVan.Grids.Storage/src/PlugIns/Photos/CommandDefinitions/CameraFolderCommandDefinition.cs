/*
 * Describes a photos command that, judging by its description text, points the photo viewer and
 * photo auto content at camera pictures. It carries only metadata: a fixed identifier, translated
 * labels, a category, an execution type and one symbol reference. Instance builds the single
 * shared object on its first read, and the private constructor stops other code from creating
 * more.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class CameraFolderCommandDefinition : CommandDefinition
	{
		private static CameraFolderCommandDefinition _instance;
		public static CameraFolderCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new CameraFolderCommandDefinition() );
			}
		}

		/// <summary>
		/// The identifier differs from the class name, so any lookup of this command must use this
		/// exact string.
		/// </summary>
		public override string ID
		{
			get { return "Photos.SnapshotsFolder"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Camera photos", "Camera" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "View photos taken with your camera.", "Camera" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "View photos taken with your camera in photos auto content and the photo viewer cell.", "Camera" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.Asynchronous;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "camera.wmf";
		}

		private CameraFolderCommandDefinition() {}
	}
}

/*
 * Defines a toggle command that switches the photo viewer cell between front and rear cameras. It
 * holds only an identifier, translated texts and settings that the ToggleCommandDefinition base
 * consumes. Instance creates the single object on its first read and returns that object
 * afterwards, and the private constructor blocks any other construction.
 */
using System.Collections.Generic;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class ChangeCameraCommandDefinition : ToggleCommandDefinition
	{
		private static ChangeCameraCommandDefinition _instance;

		public static ChangeCameraCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new ChangeCameraCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.ChangeCamera"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Change camera", "Camera" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Change between front and rear camera.", "Camera" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Change between front and rear camera in the photo viewer cell.\n\nYou can set which camera is front or rear in Settings.", "Camera" ); }
		}

		/// <summary>
		/// Text for the indicator option, which changes a cell's colour while the front-facing
		/// camera is on.
		/// </summary>
		public override string DisplayIndicatorDescription
		{
			get { return StringTranslator.T( "Change colour when front-facing camera is on.", "Phone" ); }
		}

		/// <summary>
		/// The on and off option texts name the two toggle states: on is labelled front-facing and
		/// off is labelled rear-facing.
		/// </summary>
		public override string OnOptionText
		{
			get { return StringTranslator.T( "Front-facing", "Camera" ); }
		}

		public override string OffOptionText
		{
			get { return StringTranslator.T( "Rear-facing", "Camera" ); }
		}

		public override string ToggleOptionText
		{
			get { return StringTranslator.T( "Change camera", "Camera" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Camera; }
		}

		/// <summary>
		/// Always reports asynchronous execution, whatever parameters are passed in.
		/// </summary>
		public override CommandExecutionType GetExecutionType( ParameterDictionary parameters )
		{
			return CommandExecutionType.Asynchronous;
		}

		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "camera_change.wmf";
		}

		private ChangeCameraCommandDefinition() {}
	}
}

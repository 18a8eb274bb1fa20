/*
 * Defines the slideshow toggle for the photo viewer cell as a ToggleCommandDefinition subclass. It
 * gives an identifier, translated texts for the on, off and indicator options, a category and a
 * symbol, and it leaves the execution type to the base class. The single instance is created the
 * first time Instance is read.
 */
using System.Collections.Generic;
using System.ComponentModel;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class PlayPauseToggleCommandDefinition : ToggleCommandDefinition
	{
		private static PlayPauseToggleCommandDefinition _instance;
		public static PlayPauseToggleCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new PlayPauseToggleCommandDefinition() );
			}
		}

		/// <summary>
		/// The identifier says Play while the display name says Slideshow, so lookups by identifier
		/// need this exact string, not the display name.
		/// </summary>
		public override string ID
		{
			get { return "Photos.Play"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Slideshow", "Photos" ); }
		}

		public override string DisplayShortDescription
		{
			get { return StringTranslator.T( "Play or pause a slideshow of photos.", "Photos" ); }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Play or pause a slideshow of photos in the photo viewer cell.", "Photos" ); }
		}

		public override string DisplayIndicatorDescription
		{
			get { return StringTranslator.T( "Change colour when playing slideshow.", "Photos" ); }
		}

		/// <summary>
		/// On starts the slideshow and off stops it, matching the play and pause states the toggle
		/// switches between.
		/// </summary>
		public override string OnOptionText
		{
			get { return StringTranslator.T( "Start slideshow", "Photos" ); }
		}

		public override string OffOptionText
		{
			get { return StringTranslator.T( "Stop slideshow", "Photos" ); }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		protected sealed override IEnumerable<string> GetSymbolReferences( string language )
		{
			yield return "slideshow.wmf";
		}

		private PlayPauseToggleCommandDefinition() {}
	}
}

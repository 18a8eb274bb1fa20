/*
 * Defines the command that moves the photo viewer cell to the next photo, as a lazily created
 * singleton holding an identifier, translated texts, a category, an execution type and a symbol
 * file.
 */
using System.Collections.Generic;
using System.ComponentModel;


using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions
{
	public class NextCommandDefinition : CommandDefinition
	{
		private static NextCommandDefinition _instance;
		public static NextCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new NextCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.Next"; }
		}

		public override string DisplayName
		{
			get { return StringTranslator.T( "Next photo", "Photos" ); }
		}

		/// <summary>
		/// The short description reuses DisplayDescription, so both show the same translated
		/// sentence and only one string needs translating.
		/// </summary>
		public override string DisplayShortDescription
		{
			get { return DisplayDescription; }
		}

		public override string DisplayDescription
		{
			get { return StringTranslator.T( "Show the next photo in the photo viewer cell.", "Photos" ); }
		}

		/// <summary>
		/// Returning true marks this command as valid for auto-repeat; it is the only command in
		/// this document that overrides this property.
		/// </summary>
		public override bool IsValidAutoRepeatCommand
		{
			get { return true; }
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
			yield return "next.wmf";
		}

		private NextCommandDefinition() {}
	}
}

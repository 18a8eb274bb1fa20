/*
 * Defines one shared command that sets the current item as a web attachment for the active
 * website. It allows auto-repeat, runs asynchronously whatever its parameters, and has no sort
 * index override. The identifier is used exactly as written, including its suffix.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
	public class StoreAsAttachmentCommandDefinition : CommandDefinition
	{
		private static StoreAsAttachmentCommandDefinition _instance;
		public static StoreAsAttachmentCommandDefinition Instance
		{
			get
			{
				return _instance ??= new StoreAsAttachmentCommandDefinition();
			}
		}

		private StoreAsAttachmentCommandDefinition() { }

		/// <summary>
		/// Stored identifiers match this exact string, so renaming it breaks lookups of saved
		/// commands.
		/// </summary>
		public override String ID { get => "MusicVideo.StoreAsAttachmentCommandId"; }

		public override String DisplayName => "Web attachment".T("Media Player");

		public override String DisplayShortDescription => DisplayDescription;

		public override String DisplayDescription => "Set this as a web attachment for the active website.".T("Media Player");

		/// <summary>
		/// Auto-repeat is allowed here, as it is for the interactive learning commands.
		/// </summary>
		public override Boolean IsValidAutoRepeatCommand => true;

		public override CommandCategory Category => CommandCategories.MusicVideo;

		/// <summary>
		/// Returns Asynchronous whatever the parameters.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.Asynchronous;
		}

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "copy.wmf";
		}
	}
}

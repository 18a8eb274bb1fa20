/*
 * Defines one shared command that stops whatever is playing in the Music/video cell. It has no
 * parameters of its own, sorts early with index 3, and runs asynchronously whatever its
 * parameters.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
	public class StopCommandDefinition : CommandDefinition
	{
		private static StopCommandDefinition _instance;
		public static StopCommandDefinition Instance
		{
			get
			{
				return _instance ??= new StopCommandDefinition();
			}
		}

		private StopCommandDefinition() { }

		public override String ID { get => "MusicVideo.Stop"; }

		public override String DisplayName => "Stop".T( "Media Player");

		/// <summary>
		/// Reuses the full description, so both texts change together.
		/// </summary>
		public override String DisplayShortDescription => DisplayDescription;

		public override String DisplayDescription => "Stop the music or video that is playing in the Music/video cell.".T( "Media Player");

		public override CommandCategory Category => CommandCategories.MusicVideo;

		public override int SortIndex => 3;

		/// <summary>
		/// Asynchronous is used whatever parameters are passed.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.Asynchronous;
		}

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "stop.wmf";
		}
	}
}

/*
 * Defines one shared on/off command that switches between shuffled and in-order playback in the
 * Music/video cell. It supplies the toggle's option texts and indicator text, and it runs
 * asynchronously instead of using the synchronous type the interactive learning commands return.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
	public class ShuffleToggleCommandDefinition : ToggleCommandDefinition
	{
		private static ShuffleToggleCommandDefinition _instance;
		public static ShuffleToggleCommandDefinition Instance
		{
			get
			{
				return _instance ??= new ShuffleToggleCommandDefinition();
			}
		}

		private ShuffleToggleCommandDefinition() { }

		public override String ID { get => "MusicVideo.Shuffle"; }

		public override String DisplayName => "Shuffle".T( "Media Player");

		public override String DisplayShortDescription => DisplayDescription;

		public override String DisplayDescription => "Shuffle the order of music tracks in the Music/video cell.".T( "Media Player");

		/// <summary>
		/// Describes the indicator shown while shuffle is on.
		/// </summary>
		public override String DisplayIndicatorDescription => "Change colour when shuffling.".T( "Media Player");

		/// <summary>
		/// The on option reuses the display name text, and the off option says "Play in order".
		/// </summary>
		public override String OnOptionText => "Shuffle".T( "Media Player");

		public override String OffOptionText => "Play in order".T( "Media Player");

		public override CommandCategory Category => CommandCategories.MusicVideo;

		public override int SortIndex => 14;

		/// <summary>
		/// Returns Asynchronous whatever the parameters.
		/// </summary>
		public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
		{
			return CommandExecutionType.Asynchronous;
		}

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "shuffle.wmf";
		}
	}
}

/*
 * Defines one shared volume command for the Music/video cell. Volume handling comes from the
 * speech plug-in's volume base class. This class only supplies identity, text, category, ordering
 * and symbols, and it hides the command from the browser.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Translation;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
	public class SetVolumeCommandDefinition : SetVolumeCommandDefinitionBase
	{

		private static SetVolumeCommandDefinition _instance;
		public static SetVolumeCommandDefinition Instance
		{
			get
			{
				return _instance ??= new SetVolumeCommandDefinition();
			}
		}

		private SetVolumeCommandDefinition() { }

		/// <summary>
		/// Hidden from the command browser, so users cannot pick it there.
		/// </summary>
		public override Boolean IsDisplayedInBrowser => false;

		public override String ID { get => "MusicVideo.SetVolume"; }

		public override String DisplayName => "Set volume".T( "Media Player");

		public override String DisplayShortDescription => DisplayDescription;

		public override String DisplayDescription => "Set the volume for the Music/video cell.".T( "Media Player");

		public override CommandCategory Category => CommandCategories.MusicVideo;

		public override int SortIndex => 21;

		/// <summary>
		/// Yields five symbols in descending step order followed by a plain one; their use and
		/// order come from code that consumes them.
		/// </summary>
		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "music_3.wmf";
			yield return "music_2.wmf";
			yield return "music_1.wmf";
			yield return "music_0.wmf";
			yield return "music.wmf";
		}
	}
}

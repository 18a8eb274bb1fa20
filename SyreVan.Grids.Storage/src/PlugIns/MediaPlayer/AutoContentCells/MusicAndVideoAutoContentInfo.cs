/*
 * Describes the "MusicVideo" auto content cell type, which shows music and video. It links to a
 * paging command for more items, asks for alphabetical sorting plus an index, and gives the
 * command description that is shown for playing an item.
 */
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells
{
	public class MusicAndVideoAutoContentInfo : AutoContentInfoDefinitionBase
	{
		/// <summary>
		/// Created eagerly; the private constructor keeps this as the only instance.
		/// </summary>
		public static readonly MusicAndVideoAutoContentInfo Instance = new MusicAndVideoAutoContentInfo();
		private MusicAndVideoAutoContentInfo() { }

		public override String CellSubType => "MusicVideo";

		public override String DisplayName => "Music and video".T("Auto Content Cell Types");

		public override String ShortDescription => "Displays music and video.".T("Auto Content Cell Types");

		public override String LongDescription => "Displays music and video.".T("Auto Content Cell Types");

		public override String CommandDescription => "Play the music or video in the player.".T("Auto Content Cell Types");

		public override CommandCategory Category => CommandCategories.MusicVideo;

		/// <summary>
		/// Points to the shared paging command that browses more items of this content type.
		/// </summary>
		public override AutoContentPageCommandDefinition PageCommandDefinition => MoreMusicVideosCommandDefinition.Instance;

		/// <summary>
		/// The flags combine with bitwise OR, so both sorting and indexing apply.
		/// </summary>
		public override AutoContentIndexing Indexing => AutoContentIndexing.SortAlphabetical | AutoContentIndexing.Index;

		/// <summary>
		/// A new symbol object is built on each read.
		/// </summary>
		public override ISymbol Image => new LibrarySymbol("[GRID3X]music.wmf");
	}
}

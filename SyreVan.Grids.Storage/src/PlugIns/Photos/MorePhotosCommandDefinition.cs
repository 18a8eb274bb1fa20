/*
 * Provides the page command for photo auto content as a lazily created singleton. It inherits its
 * behaviour from AutoContentPageCommandDefinition and only adds the identifier, the category and
 * the translated auto content name.
 */
using SyreVan.Grids.Storage.Grid3.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Writing;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos
{
	public class MorePhotosCommandDefinition : AutoContentPageCommandDefinition
	{
		private static MorePhotosCommandDefinition _instance;
		public static MorePhotosCommandDefinition Instance
		{
			get
			{
				return _instance ?? ( _instance = new MorePhotosCommandDefinition() );
			}
		}

		public override string ID
		{
			get { return "Photos.MorePhotos"; }
		}

		public override CommandCategory Category
		{
			get { return CommandCategories.Photos; }
		}

		/// <summary>
		/// Lowercase translated name that this override hands to the base class for this auto
		/// content kind.
		/// </summary>
		protected override string AutoContentName
		{
			get { return StringTranslator.T( "photos", "Auto Content" ); }
		}

		private MorePhotosCommandDefinition() {}
	}
}

/*
 * Builds one auto-content page command for each accessory action definition, keyed by that
 * accessory. Each page command derives its ID and content name from its accessory and takes a sort
 * position interleaved with the accessory list. All page commands share the accessory-selection
 * category.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.EnvironmentControl
{

	public class MoreAccessoriesCommandDefinition : AutoContentPageCommandDefinition
	{

		/// <summary>
		/// Built once from AccessoryActionCommandDefinition.All on first read of Instances; later
		/// reads return the same dictionary.
		/// </summary>
		private static Dictionary<AccessoryActionCommandDefinition, MoreAccessoriesCommandDefinition> _instances;
		public static IReadOnlyDictionary<AccessoryActionCommandDefinition, MoreAccessoriesCommandDefinition> Instances
		{
			get
			{
				// Sort index is index*2+1, so accessories at positions 0, 1 and 2 get 1, 3 and 5.
				// ToDictionary throws if All yields the same accessory twice.
				return _instances ??= AccessoryActionCommandDefinition.All
					.Select((item, index) => new { CommandDefinition = item, SortIndex = index * 2 + 1 })
					.ToDictionary(a => a.CommandDefinition, a => new MoreAccessoriesCommandDefinition(a.CommandDefinition, a.SortIndex));
			}
		}

		private readonly AccessoryActionCommandDefinition _accessory;
		private int _sortIndex;

		/// <summary>
		/// For an accessory whose ID is X, the page command's ID is XMore.
		/// </summary>
		public override string ID =>
			_accessory.ID + "More";

		/// <summary>
		/// Lower-cases the accessory's translated name, for example "Televisions" becomes
		/// "televisions".
		/// </summary>
		protected override string AutoContentName =>
			_accessory.AutoContentName.ToLower();

		public override CommandCategory Category => CommandCategories.AccessorySelectionEnvironmentControl;

		public override int SortIndex => _sortIndex;

		private MoreAccessoriesCommandDefinition(AccessoryActionCommandDefinition accessory, int sortIndex)
		{
			_accessory = accessory;
			_sortIndex = sortIndex;
		}

	}

}

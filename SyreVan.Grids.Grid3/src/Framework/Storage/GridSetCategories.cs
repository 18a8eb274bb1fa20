/*
 * Builds the grid set bundle categories for a language by reading two XML files from the install
 * folder and folding the second file's categories into the first file's tree by matching slugs.
 * Each file's Bundle elements are parsed for the language and sorted by AddGridSetOrder. A missing
 * file, a read or parse failure, or a non-Windows platform gives an empty list. The merge walks
 * the first tree depth-first, appends the new-user grid sets of each same-slug category from the
 * second list, and drops second-list categories that match no slug.
 */
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SyreVan.Grids.Grid3.Framework.Storage;

public static class GridSetCategories
{
	public static IEnumerable<OnlineGridsGridBundleCategory> GetGridSetCategories(string language)
	{
		List<OnlineGridsGridBundleCategory> localOnlineGridsGridBundleCategories = GetLocalOnlineGridsGridBundleCategories(language, "Lorladex.xml");
		List<OnlineGridsGridBundleCategory> partnerLocalCategories = GetLocalOnlineGridsGridBundleCategories(language, "Partner.xml");
		// Passing the list by ref lets every recursion level remove matched entries from one
		// shared list.
		return MergePartnerLocalCategories(localOnlineGridsGridBundleCategories, ref partnerLocalCategories);
	}

	private static List<OnlineGridsGridBundleCategory> GetLocalOnlineGridsGridBundleCategories(string language, string categoriesXmlFile)
	{
		if (PlatformUtility.PlatformType == PlatformType.Windows)
		{
			try
			{
				var entry = GridApp.DataStore.GetFolder(ArchiveSingletonType.InstallFolder).GetEntry(categoriesXmlFile);
				if (entry != null)
				{
					using Stream istream = entry.Read();
					// A file without a Bundles element throws here, and the catch below turns that
					// into an empty list.
					return XElement.Load(istream).Element("Bundles").Elements("Bundle")
						.Select((XElement p) => OnlineGridsGridBundleCategory.FromLocalXml(p, language))
						.OrderBy((OnlineGridsGridBundleCategory b) => b.AddGridSetOrder)
						.ToList();
				}
			}
			catch (Exception e)
			{
				Logger.Instance.WarnFormat("Failed to open '{0}': {1}", categoriesXmlFile, e);
			}
		}
		return new List<OnlineGridsGridBundleCategory>();
	}

	private static IEnumerable<OnlineGridsGridBundleCategory> MergePartnerLocalCategories(IEnumerable<OnlineGridsGridBundleCategory> gridsetCategories, ref List<OnlineGridsGridBundleCategory> partnerLocalCategories)
	{
		foreach (OnlineGridsGridBundleCategory gridsetCategory in gridsetCategories)
		{
			List<OnlineGridsGridBundleCategory> sameSlugCategories = partnerLocalCategories.Where((OnlineGridsGridBundleCategory cat) => gridsetCategory.Slug == cat.Slug).ToList();
			foreach (OnlineGridsGridBundleCategory partnerCategory in sameSlugCategories)
			{
				foreach (LocalGridSet newUserGridSet in partnerCategory.NewUserGridSets)
				{
					// The array is rebuilt for each added set, so two existing sets plus one
					// partner set become three, with partner sets kept in their own order after
					// the existing ones.
					List<LocalGridSet> newUserGridSets = new List<LocalGridSet>(gridsetCategory.NewUserGridSets);
					newUserGridSets.Add(newUserGridSet);
					gridsetCategory.NewUserGridSets = newUserGridSets.ToArray();
				}
			}
			// Matched entries are removed before descending, so child categories cannot pick them
			// up a second time.
			partnerLocalCategories = partnerLocalCategories.Except(sameSlugCategories).ToList();
			if (partnerLocalCategories.Any())
			{
				MergePartnerLocalCategories(gridsetCategory.Children, ref partnerLocalCategories);
			}
		}
		// The same category objects are returned, changed in place.
		return gridsetCategories;
	}
}

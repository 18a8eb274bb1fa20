/*
 * Builds the summary section of a grid set report by adding items one after another: the language,
 * an optional licence line, the stored file size, the grid count, iPad and Grid Player
 * compatibility, three lists of grids with problems, and a breakdown of large embedded files. The
 * items appear in the order of the AddItem and AddGridList calls in DoAnalysis. A single
 * ConnectivityAnalyser feeds both compatibility analysers and the grid lists. The private helpers
 * turn compatibility reports into nested expandable items, with grid links and per-type
 * incompatibility lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Compatibility;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Services;
using SyreVan.Translation;
using RequiredFeatureCommand = SyreVan.Grids.Storage.PlugIns.Settings.RequiredFeatureCommandDefinition;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class SummarySectionViewModel : ReportSectionViewModel
    {
        /// <summary>
        /// Only chooses the wording of the size line; the size itself is always read from the
        /// stored file.
        /// </summary>
        private readonly bool _hadUnsavedChanges;

        public SummarySectionViewModel(string title, bool hadUnsavedChanges)
            : base(title)
        {
            _hadUnsavedChanges = hadUnsavedChanges;
        }

        protected override void DoAnalysis(GridSetViewModel gridSet)
        {
            AddItem(LocaleNotFoundException.GetLanguageDisplayName(gridSet.Settings.Language));

            // A null or empty key skips the licence line entirely.
            if (!string.IsNullOrEmpty(gridSet.Settings.LicenceKey))
            {
                string productName = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().GetProductName(gridSet.Settings.LicenceKey);

                AddItem(string.Format(StringTranslator.T("Licence required: {0}", "Grid Set Report"), productName));
            }

            // Reads metadata for the archive stored under the grid set content folder, named after
            // the grid set; the out value is discarded.
            var metadata = GridApp.DataStore.GetMetadata(Path.Combine(GridApp.DataStore.GetPath(ArchiveContentType.GridSet), gridSet.Name), out _);
            var sizeText = _hadUnsavedChanges ? StringTranslator.T("Saved file size: {0}", "Grid Set Report") : StringTranslator.T("File size: {0}", "Grid Set Report");

            // 52428800 bytes is 50 × 1048576, i.e. 50 MiB; the same threshold is repeated as
            // AddItem's second argument, so both must change together.
            if (metadata.Size > 52428800L)
            {
                sizeText += " " + StringTranslator.T("(very large)", "Grid Set Report");
            }

            AddItem(string.Format(sizeText, FileData.BytesToHumanReadableString(metadata.Size)), metadata.Size > 52428800L);

            AddItem(string.Format(StringTranslator.T("{0} grids", "Grid Set Report"), gridSet.StorageGridSet.Grids.Count));

            // The analyser decides feature availability against the native platform, and its
            // results are reused below. The iPad report uses IOSInaccessibleGrids, while Grid
            // Player and the unreachable-grid list use InaccessibleGrids.
            var analyser = new ConnectivityAnalyser(gridSet.StorageGridSet, feature => PlatformFeatureService.IsFeatureAvailableOnPlatform(feature, PlatformType.Native));
            var iOSReport = new IOSGridSetCompatibilityAnalyser(GridApp.PlugInDefinitions)
                .GetCompatibilityReport(gridSet.StorageGridSet, analyser.IOSInaccessibleGrids);

            AddItem(CreateReportItemForCompatibilityReport("iPad", iOSReport));

            // Limits are 350 grids, 10 MiB per grid (10 × 1048576) and 100 MiB per set (100 ×
            // 1048576).
            var gridPlayerReport = new GridPlayerGridSetCompatibilityAnalyser(new GridSetLimits
            {
                MaximumGridsPerGridSet = 350,
                MaximumFileSizePerGrid = 10485760L,
                MaximumGridSetFileSize = 104857600L,
            }).GetCompatibilityReport(gridSet.StorageGridSet, analyser.InaccessibleGrids);

            AddItem(CreateReportItemForCompatibilityReport("Grid Player", gridPlayerReport));

            var emptyGrids = analyser.InaccessibleGrids;

            if (emptyGrids.Any())
            {
                // The singular case uses a fixed string and the plural one formats the count, so
                // translators get two separate entries.
                var emptyGridsHeading = emptyGrids.Count() == 1 ? StringTranslator.T("1 grid cannot be reached from the home grid", "Grid Set Report") : string.Format(StringTranslator.T("{0} grids cannot be reached from the home grid", "Grid Set Report"), emptyGrids.Count());

                AddGridList(emptyGridsHeading, emptyGrids, true);
            }

            var gridsWithMissingGrids = analyser.GridsWithJumpsToMissingGrids;

            if (gridsWithMissingGrids.Any())
            {
                var missingGridsHeading = gridsWithMissingGrids.Count() == 1 ? StringTranslator.T("1 grid has jumps to missing grids", "Grid Set Report") : string.Format(StringTranslator.T("{0} grids have jumps to missing grids", "Grid Set Report"), gridsWithMissingGrids.Count());

                AddGridList(missingGridsHeading, gridsWithMissingGrids, true);
            }

            var gridsWithInconsistentFeatures = analyser.GridsWithInconsistentFeatureRequirements;

            if (gridsWithInconsistentFeatures.Any())
            {
                // Both strings place the command's display name at {1}; the singular text leaves
                // {0} unused.
                var inconsistentFeaturesHeading = string.Format(gridsWithInconsistentFeatures.Length == 1 ? StringTranslator.T("1 grid is jumped to from inconsistent '{1}' cells", "Grid Set Report") : StringTranslator.T("{0} grids are jumped to from inconsistent '{1}' cells", "Grid Set Report"),
                    gridsWithInconsistentFeatures.Length, ((CommandDefinition)RequiredFeatureCommand.Instance).DisplayName);

                AddGridList(inconsistentFeaturesHeading, gridsWithInconsistentFeatures, true);
            }

            // Maps each grid to its embedded files over 1048576 bytes (1 MiB) and drops grids with
            // none. The Files sequences are lazy Where queries, so each Count or Select below
            // filters them again.
            var largeFilesByGrid = gridSet.StorageGridSet.Grids.Select(x => new
            {
                Grid = x,
                Files = x.Grid.GetFiles().Where(y => y.FileData.Data.Length > 1048576),
            }).Where(x => x.Files.Any()).ToDictionary(x => x.Grid, x => x.Files);

            if (largeFilesByGrid.Any())
            {
                var totalLargeFilesCount = largeFilesByGrid.Sum(x => x.Value.Count());
                var maxByteSize = FileData.BytesToHumanReadableString(1048576L);

                // Picks the wording from the totals. For example, one file on grid A gives the
                // first text naming A; three files on one grid give the second; five files across
                // two grids give the third.
                var text = totalLargeFilesCount == 1 ? string.Format(StringTranslator.T("1 embedded file on {0} is larger than {1}", "Grid Set Report"), largeFilesByGrid.First().Key.Name, maxByteSize)
               : largeFilesByGrid.Count == 1 ? string.Format(StringTranslator.T("{0} embedded files on 1 grid are larger than {1}", "Grid Set Report"), totalLargeFilesCount, maxByteSize)
               : string.Format(StringTranslator.T("{0} embedded files on {1} grids are larger than {2}", "Grid Set Report"), totalLargeFilesCount, largeFilesByGrid.Count, maxByteSize);

                // Each child is a link to one grid, sorted by grid name, that expands into an
                // images group and an other-files group, each added only when not empty.
                AddItem(new ReportExpandableItemViewModel(new MarkdownText(text), false,
                    largeFilesByGrid.Select(x =>
                    {
                        var files = x.Value.Select(y => new ReportFileDataItemViewModel(y)).ToList();
                        var items = new List<object>();
                        // Files with a Symbol are treated as images and passed on as view models;
                        // the rest are shown only as their Text.
                        var images = files.Where(z => z.Symbol != null).ToList();

                        if (images.Any())
                        {
                            var headerText = images.Count == 1 ? StringTranslator.T("1 image", "Grid Set Report") : string.Format(StringTranslator.T("{0} images", "Grid Set Report"), images.Count);

                            items.Add(new ReportExpandableItemViewModel(new MarkdownText(headerText), true, images));
                        }

                        var otherFiles = files.Where(z => z.Symbol == null).ToList();

                        if (otherFiles.Any())
                        {
                            var headerText = otherFiles.Count == 1 ? StringTranslator.T("1 other file", "Grid Set Report") : string.Format(StringTranslator.T("{0} other files", "Grid Set Report"), otherFiles.Count);

                            items.Add(new ReportExpandableItemViewModel(new MarkdownText(headerText), false,
                                otherFiles.Select(z => new MarkdownText(z.Text))));
                        }

                        // Returns the name with the items so the grids can be ordered by name
                        // before the link items are built.
                        return Tuple.Create(x.Key.Name, items.AsEnumerable());
                    }).OrderBy(x => x.Item1).Select(x => new ReportExpandableItemViewModel(CreateGridLink(x.Item1), false, x.Item2))));
            }
        }

        private object CreateReportItemForCompatibilityReport(string platform, GridSetCompatibilityReport report)
        {
            // Set-level incompatibilities come first. A grid is listed if
            // HasCriticalIncompatibilities(false) is true, or if it is accessible and scores below
            // 1. Grids for which HasCriticalIncompatibilities(true) holds sort with key -1, the
            // rest by ascending score, and ties by name. For example, a critical grid, then 0.5,
            // then 0.8. Each grid's incompatibilities are grouped by type.
            var children = report.GridSetIncompatibilities.Select(CreateReportItemForIncompatibility).Cast<object>()
                .Concat(report.GridCompatibilityReports
                    .Where(g => g.HasCriticalIncompatibilities(false) || (g.CompatibilityScore < 1 && g.IsAccessible))
                    .OrderBy(g => g.HasCriticalIncompatibilities(true) ? -1 : g.CompatibilityScore)
                    .ThenBy(g => g.GridName)
                    .Select(g => new ReportExpandableItemViewModel(CreateGridLink(g.GridName, g.ToString()), false,
                        g.AllIncompatibilities.GroupBy(i => i.Type).Select(CreateReportItemForIncompatibilities))));

            var heading = report.GetHeader(platform);

            // With nothing to expand, the heading is returned as plain text instead of an empty
            // expandable item.
            if (children.Any())
            {
                return new ReportExpandableItemViewModel(new MarkdownText(heading), false, children);
            }
            else
            {
                return new MarkdownText(heading);
            }
        }

        private MarkdownText CreateReportItemForIncompatibility(Incompatibility incompatibility)
        {
            // The translated enum text is the format string, with ID at {0} and Context at {1}.
            return new MarkdownText(string.Format(EnumTranslator.GetTranslation(incompatibility.Type), incompatibility.ID, incompatibility.Context));
        }

        private MarkdownText CreateReportItemForIncompatibilities(IGrouping<IncompatibilityType, Incompatibility> incompatibilities)
        {
            // Groups with several entries of these five types become one sentence. For example,
            // FileSizeExceeded with IDs A, B, C gives "A, B and C files exceed …", with {2} taken
            // from the first entry's Context.
            if (incompatibilities.Count() != 1)
            {
                string heading = null;

                switch (incompatibilities.Key)
                {
                    case IncompatibilityType.FileSizeExceeded:
                        heading = StringTranslator.T("{0} and {1} files exceed {2} each", "Grid Set Report");
                        break;
                    case IncompatibilityType.SymbolLibraryNotSupportedOnGridPlayer:
                    case IncompatibilityType.SymbolLibraryNotSupportedOnIPad:
                        heading = StringTranslator.T("{0} and {1} symbols are not supported", "Grid Set Report");
                        break;
                    case IncompatibilityType.CommandWorkspaceNotSupported:
                        heading = StringTranslator.T("{0} and {1} will not work because the writing area is not supported", "Grid Set Report");
                        break;
                    case IncompatibilityType.CellNotSupported:
                        heading = StringTranslator.T("{0} and {1} cells are not supported", "Grid Set Report");
                        break;
                    case IncompatibilityType.CommandNotSupported:
                        heading = StringTranslator.T("{0} and {1} commands are not supported", "Grid Set Report");
                        break;
                }

                if (heading != null)
                {
                    var ids = incompatibilities.Select(i => i.ID).ToArray();

                    return new MarkdownText(string.Format(heading, string.Join(", ", ids.Take(ids.Length - 1)), ids.Last(), incompatibilities.First().Context));
                }
            }

            // Single-entry groups, and groups of any other type, are shown as their first entry
            // only.
            return CreateReportItemForIncompatibility(incompatibilities.First());
        }
    }
}

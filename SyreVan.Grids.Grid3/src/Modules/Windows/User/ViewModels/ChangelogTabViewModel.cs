/*
 * Builds the release-notes tab from a changelog JSON file embedded in the assembly. The JSON is
 * deserialized into Changelog, ChangelogRelease and ChangelogChange objects, and Releases filters
 * them to the running platform, turning each release into a heading with its changes as markdown
 * text beneath it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using static SyreVan.Translation.StringTranslator;
using static SyreVan.Translation.CasingHelper;
using PlatformType = SyreVan.Grids.Storage.PlatformType;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Translation;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels
{
	public class ChangelogTabViewModel : BrowserTabViewModelBase
	{
		public ChangelogTabViewModel(BrowserWindowViewModelBase window) : base(window)
		{
		}

		public override bool IsOKVisible => false;

		/// <summary>
		/// Evaluated once, when the tab is constructed, so the OS-specific casing of the translated
		/// title stays fixed for the tab's lifetime.
		/// </summary>
		public override string Name { get; }= CasingHelper.GetOperatingSystemCase(T("Release notes", "Help Window"));

		public MarkdownCollectionViewModel Releases
		{
			get
			{
			    // Every read of Releases reloads and deserializes the embedded JSON and builds a
			    // new collection.
			    var changelog = DeserializeChangelogJson();

			    var currentPlatform = PlatformUtility.PlatformType;
			    var viewingLocale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale();
			    // The translated format is sentence-cased for the UI locale, and each release's
			    // Version is later substituted for {0}.
			    var versionStringFormat = viewingLocale.ChangeCase(T("version {0}", "General"), Casing.SentenceCase);
			    
			    // A release or change with an empty Platforms list is shown on every platform;
			    // otherwise it appears only when its list contains the current platform, so a
			    // change targeting another platform is hidden even inside a release that is shown.
			    return new(
				    changelog.Releases
					    .Where(x => !x.Platforms.Any() || x.Platforms.Contains(currentPlatform))
					    .Select(x => new MarkdownHeading(
						    string.Format(versionStringFormat, x.Version),
						    [
							    .. x.Changes
								    .Where(y => !y.Platforms.Any() || y.Platforms.Contains(currentPlatform))
								    .Select(c => new MarkdownText(
									    c.Description,
									    true,
									    MarkdownText.TextParsingOptions.Full
								    ))
						    ]))
			    );
			}
		}

        public Changelog DeserializeChangelogJson()
        {
	        var assembly = GetType().GetTypeInfo().Assembly;
	        using var stream = assembly.GetManifestResourceStream("SyreVan.Grids.Grid3.Resources.changelog.json");

	        // A missing resource yields a null stream, which is reported as an exception rather
	        // than treated as an empty changelog.
	        if (stream == null)
	        {
		        throw new Exception("Changelog.json manifest stream could not be obtained");
	        }

	        using var reader = new StreamReader(stream);
	        return JsonConvert.DeserializeObject<Changelog>(reader.ReadToEnd());
        }
	}

	public class Changelog
	{
        public List<ChangelogRelease> Releases { get; set; }
	}

	public class ChangelogRelease
	{
		public string Version { get; set; }
		public List<ChangelogChange> Changes { get; set; }
		/// <summary>
		/// Defaults to an empty list, so a release whose JSON omits Platforms counts as applying to
		/// all platforms.
		/// </summary>
		public List<PlatformType> Platforms { get; set; } = [];
	}

	public class ChangelogChange
	{
		public string Description { get; set; }
		public List<PlatformType> Platforms { get; set; } = [];
	}
}

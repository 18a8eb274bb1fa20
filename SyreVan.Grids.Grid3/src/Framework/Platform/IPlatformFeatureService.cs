namespace SyreVan.Grids.Grid3.Framework.Platform
{
	using System.Collections.Generic;
	using System.Globalization;
	using SyreVan.Grids.Storage;
	using SyreVan.Grids.Storage.Grid3.Common;

	/// <summary>
	/// Defines a service that verifies the state of platform features
	/// </summary>
	public interface IPlatformFeatureService
	{
		bool IsFeatureConfigured(PlatformFeature feature, CultureInfo culture);

		bool AreFeaturesConfigured(IEnumerable<Command> commands, CultureInfo culture, bool resultForNoRequirements);
	}
}

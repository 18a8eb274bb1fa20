/*
 * Grades a signed normalized distance as Good, Acceptable or Poor in bands symmetric about zero,
 * and reports each band's width.
 */
using System;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Util
{
	public static class DistanceQualityBounds
	{
		/// <summary>
		/// The widths are Good 0.45, Acceptable 0.15 (0.45 to 0.6) and Poor 0.4, and they sum to
		/// 1.0; GoodAndAcceptableBounds is the outer edge of Acceptable.
		/// </summary>
		private const double PoorBounds = 0.4;

		private const double AcceptableBounds = 0.15;

		private const double GoodBounds = 0.45;

		private const double GoodAndAcceptableBounds = 0.6;

		public static double GetNormalizedBounds(MonitorInfoQuality quality)
		{
			switch (quality)
			{
			case MonitorInfoQuality.Good:
				return GoodBounds;
			case MonitorInfoQuality.Acceptable:
				return AcceptableBounds;
			case MonitorInfoQuality.Poor:
				return PoorBounds;
			default:
				throw new NotImplementedException($"GetNormalizedBounds - unexpected type - {quality}");
			}
		}

		public static MonitorInfoQuality ToDistanceQuality(this double normalizedDistance)
		{
			// The edges are exclusive: ±0.45 counts as Acceptable and ±0.6 as Poor. NaN fails
			// every comparison and ends up Poor.
			if (-GoodBounds < normalizedDistance && normalizedDistance < GoodBounds)
			{
				return MonitorInfoQuality.Good;
			}
			if (-GoodAndAcceptableBounds < normalizedDistance && normalizedDistance < GoodAndAcceptableBounds)
			{
				return MonitorInfoQuality.Acceptable;
			}
			return MonitorInfoQuality.Poor;
		}
	}
}

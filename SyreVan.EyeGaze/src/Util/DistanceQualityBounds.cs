using System;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Util
{
	public static class DistanceQualityBounds
	{
		private const double PoorBounds = 0.4;

		private const double AcceptableBounds = 0.15;

		private const double GoodBounds = 0.45;

		private const double GoodAndAcceptableBounds = 0.6;

		public static double GetNormalizedBounds(MonitorInfoQuality quality)
		{
			switch (quality)
			{
			case MonitorInfoQuality.Good:
				return 0.45;
			case MonitorInfoQuality.Acceptable:
				return 0.15;
			case MonitorInfoQuality.Poor:
				return 0.4;
			default:
				throw new NotImplementedException($"GetNormalizedBounds - unexpected type - {quality}");
			}
		}

		public static MonitorInfoQuality ToDistanceQuality(this double normalizedDistance)
		{
			if (-0.45 < normalizedDistance && normalizedDistance < 0.45)
			{
				return MonitorInfoQuality.Good;
			}
			if (-0.6 < normalizedDistance && normalizedDistance < 0.6)
			{
				return MonitorInfoQuality.Acceptable;
			}
			return MonitorInfoQuality.Poor;
		}
	}
}

/*
 * Turns an eye-visibility fraction into a displayed percentage and a quality grade.
 */
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Util
{
	public static class EyeVisiblityQualityBounds
	{
		private const double GoodQuality = 0.7;

		private const double AcceptableQuality = 0.4;

		public static AdvanceMonitorInfoValue ToEyeVisibilityInfo(this double value)
		{
			// The cast truncates, so 0.5 gives 11 * 5 = 55 and 1.0 gives 105. A result of 5 or
			// less, from any value under 0.05, is hidden as null.
			int visibility = (int)(value * 20.0 + 1.0) * 5;
			int? shownVisibility = ((5 < visibility) ? new int?(visibility) : null);
			MonitorInfoQuality? quality = value.ToVisibilityQuality();
			return new AdvanceMonitorInfoValue(shownVisibility, quality, null);
		}

		public static MonitorInfoQuality ToVisibilityQuality(this double value)
		{
			// The thresholds are strict: exactly 0.7 counts as Acceptable and exactly 0.4 as Poor.
			if (value > GoodQuality)
			{
				return MonitorInfoQuality.Good;
			}
			if (value > AcceptableQuality)
			{
				return MonitorInfoQuality.Acceptable;
			}
			return MonitorInfoQuality.Poor;
		}
	}
}

/*
 * Builds the three software gaze smoothers that IrisbondDevice selects by negative Smoothing
 * values; they differ in point age and deviation constant, and only the default sets tremor
 * reduction.
 */
using System;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.Irisbond;

public static class IrisbondSmoothing
{
	public static GazeSmoother CreateLethargicSmoother() => new GazeSmoother
	{
		MaxPointAge = TimeSpan.FromMilliseconds(500),
		DeviationConst = 10,
	};

	public static GazeSmoother CreateFierceSmoother() => new GazeSmoother
	{
		MaxPointAge = TimeSpan.FromMilliseconds(1000),
		DeviationConst = 6,
	};

	public static GazeSmoother CreateDefaultSmoother() => new GazeSmoother
	{
		MaxPointAge = TimeSpan.FromMilliseconds(1500),
		DeviationConst = 5,
		TremorReduction = 0.4,
	};
}

/*
 * Combines left and right eye gaze points into one point, weighted by each eye's tracking quality.
 * With smoothing off, the current qualities weight the two points directly. Otherwise each eye
 * gets its own time-windowed smoother, configured per smoothing level and rebuilt whenever the
 * level changes. The blend then uses the smoothed points and their time-weighted average
 * qualities.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using System;
using System.Linq;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
	public class SESmoother
	{
		/// <summary>
		/// The larger of the two resolution dimensions, handed to every per-eye smoother; reading
		/// it needs a world model whose Screen is set, as SEWorldModel.Validate ensures.
		/// </summary>
		readonly double _screenSize;

		SESingleEyeSmoother _leftSmoother;
		SESingleEyeSmoother _rightSmoother;

		public SESmoother(SEWorldModel worldModel) {
			_screenSize = Math.Max( worldModel.Screen.Resolution.x, worldModel.Screen.Resolution.y );
		}

		public Point? ApplySmoothing(Point? left, Point? right, double leftQuality, double rightQuality, EyeGazeSmoothing? smoothing, DateTime timestamp) {
			if( left == null && right == null ) {
				return null;
			}

			if( smoothing is null || smoothing == EyeGazeSmoothing.Off ) {
				var l = left ?? Point.Zero;
				var r = right ?? Point.Zero;
				// w is the right eye's share of the total quality: qualities 1 and 3 give w =
				// 0.75, placing the result three quarters of the way from left to right. A missing
				// eye becomes Point.Zero, so its quality decides how far that origin pulls the
				// result.
				var w = rightQuality / (leftQuality + rightQuality);
				return l + (r - l) * w;
			}

			// NOTE: We might potentially loose quality when re-creating the smoothers, due to maxPointAge
			// That might potentially be an issue while using smoothing with eyes lost, and can possibly be improved upon,
			// just be aware that there might be differences in behavior when swapping from off to smoothing and vice versa.
			var smootherL = _leftSmoother?.SmoothingLevel == smoothing ? _leftSmoother : _leftSmoother = CreateSmoother( smoothing.Value );
			// A smoother is reused only while its level matches the requested one; otherwise a new
			// one with no history replaces it.
			var smootherR = _rightSmoother?.SmoothingLevel == smoothing ? _rightSmoother : _rightSmoother = CreateSmoother( smoothing.Value );

			smootherL.AddPointWithQuality( left, leftQuality, timestamp );
			smootherR.AddPointWithQuality( right, rightQuality, timestamp );

			var weight = smootherR.Quality / (smootherL.Quality + smootherR.Quality );

			return smootherL.GazePoint + (smootherR.GazePoint - smootherL.GazePoint) * weight;
		}

		/// <summary>
		/// Each step up keeps points longer, from 200 to 900 ms, and raises DeviationConst and
		/// TremorReduction.
		/// </summary>
		SESingleEyeSmoother CreateSmoother(EyeGazeSmoothing smoothing) {
			switch( smoothing ) {
				case EyeGazeSmoothing.Micro:
					return new SESingleEyeSmoother( smoothing ) {
						MaxPointAge = TimeSpan.FromMilliseconds( 200 ),
						DeviationConst = 1,
						TremorReduction = 0.2,
						ScreenSize = _screenSize,
					};
				case EyeGazeSmoothing.Low:
					return new SESingleEyeSmoother( smoothing ) {
						MaxPointAge = TimeSpan.FromMilliseconds( 400 ),
						DeviationConst = 3,
						TremorReduction = 0.4,
						ScreenSize = _screenSize,
					};
				case EyeGazeSmoothing.Medium:
					return new SESingleEyeSmoother( smoothing ) {
						MaxPointAge = TimeSpan.FromMilliseconds( 700 ),
						DeviationConst = 5,
						TremorReduction = 0.6,
						ScreenSize = _screenSize,
					};
				case EyeGazeSmoothing.High:
					return new SESingleEyeSmoother( smoothing ) {
						MaxPointAge = TimeSpan.FromMilliseconds( 900 ),
						DeviationConst = 7,
						TremorReduction = 0.8,
						ScreenSize = _screenSize,
					};
				default:
					return null;
			}
		}

		class SESingleEyeSmoother : GazeSmootherBase<SEGazeData>
		{
			public EyeGazeSmoothing SmoothingLevel { get; }
			public double Quality { get; private set; }

			public SESingleEyeSmoother(EyeGazeSmoothing smoothingLevel) : base( d => d.Point ) {
				SmoothingLevel = smoothingLevel;
			}

			public void AddPointWithQuality(Point? newPoint, double quality, DateTime timeStamp) {
				// A lost eye repeats its last stored point with quality 0, so its position holds
				// still while its averaged quality decays over MaxPointAge; with no history
				// nothing is added.
				if( newPoint == null && _previousPairs.Any() ) {
					newPoint = _previousPairs.Last().Key.Point;
					quality = 0;
				}

				if( newPoint != null ) {
					AddPoint( new SEGazeData( newPoint.Value, quality ), timeStamp );

					var totalWeight = 0d;
					var totalWeightedQuality = 0d;
					for( var i = 0; i < _previousPairs.Count; i++ ) {
						var deltaI = timeStamp - _previousPairs[ i ].Value;
						// Linear age weight: 1 for a point stamped now and 0 at MaxPointAge, so
						// with a 400 ms window a 200 ms old point counts half.
						var weightI = 1 - (deltaI.TotalMilliseconds / MaxPointAge.TotalMilliseconds);

						totalWeightedQuality += _previousPairs[ i ].Key.Quality * weightI;
						totalWeight += weightI;
					}

					// Time-weighted mean, e.g. an old point of quality 1 at weight 0.5 and a new
					// repeated point of quality 0 at weight 1 give 0.5 / 1.5 ≈ 0.33.
					Quality = totalWeightedQuality / totalWeight;
				}
			}
		}

		class SEGazeData
		{
			public SEGazeData(Point point, double quality) {
				Point = point;
				Quality = quality;
			}

			public Point Point { get; }
			public double Quality { get; }
		}
	}
}

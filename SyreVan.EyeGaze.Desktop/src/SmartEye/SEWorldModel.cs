/*
 * Holds the world model for one screen plus an enlarged margins screen around it, round-tripped
 * through a JSON string of SmartEye screen blocks. The Value setter parses the blocks and picks
 * both screens by name. Validate must then run to supply a default screen when none was found,
 * apply known device dimensions and camera rotation, size and place the margins screen, and
 * prepare the offset that maps margin points back onto the screen. While Screen is null, the
 * conversion methods throw and snapping returns points unchanged.
 */
using Newtonsoft.Json;
using SyreVan.Common;
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using SyreVan.EyeGaze.Desktop.Util.KnownDevice;
using SyreVan.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
	public class SEWorldModel
	{
		const double DefaultCameraRotation = 0.27488936;
		const string MainScreenName = "AI-XSingleScreen";
		const string ScreenMarginsName = "AI-XSingleScreen-Margins";
		const string SeScreenPattern = "Screen : {(?<value>[^{}]*)}";
		const double MarginsSizeRatioDefault = 0.1;

		/// <summary>
		/// Passed to SEMathEx.RotateAboutXAxis, so it is in radians; set only by Validate.
		/// </summary>
		double _cameraRotation;
		bool _isSnappingDisabled;
		/// <summary>
		/// Pixel offset added to a margins-screen point to get the matching screen point; computed
		/// by Validate.
		/// </summary>
		Vector _marginToScreenOrigin;
		[JsonIgnore]
		public SEScreen Screen { get; private set; }
		[JsonIgnore]
		public SEScreen ScreenMargins { get; private set; }

		public Point ToScreenPoint(Point normalizedPoint) {
			if( Screen == null ) {
				throw new Exception( "Attempting ToScreenPoint with invalid world model" );
			}

			return Screen.ToScreenPoint( normalizedPoint );
		}

		public SEPoint3D ToWorldPoint3D(Point normalizedPoint) {
			if( Screen == null ) {
				throw new Exception( "Attempting ToWorldPoint3D with invalid world model" );
			}

			return Screen.ToWorldPoint3D( normalizedPoint, _cameraRotation );
		}

		[JsonProperty( "WorldModel" )]
		public string Value {
			get => string.Join("\n", new[] { Screen, ScreenMargins }.Where(s => s != null).Select(s => s.Serialize()));

			set {
				var parsedList = ParseSEScreens( value ).ToList();

				Screen = parsedList.FirstOrDefault( s => s.Name == MainScreenName );
				ScreenMargins = parsedList.FirstOrDefault( s => s.Name == ScreenMarginsName );
			}
		}

		public Point SnapMarginPointToScreen(Point marginPoint) {
			if( Screen == null ) {
				return marginPoint;
			}

			// For example, a 1920×1080 screen with default margins gets a 2304×1464 margins
			// resolution and an offset of (-192, -192). Margin point (100, 1400) then becomes
			// (-92, 1208) and is clamped to (0, 1080) unless snapping is disabled.
			var screenPoint = marginPoint + _marginToScreenOrigin;
			if( _isSnappingDisabled ) {
				return screenPoint;
			}

			screenPoint.X = Math.Max( 0, Math.Min( screenPoint.X, Screen.Resolution.x ) );
			screenPoint.Y = Math.Max( 0, Math.Min( screenPoint.Y, Screen.Resolution.y ) );
			return screenPoint;
		}

		public SEWorldModel Validate(Int32Rect resolution, Util.KnownDevice.DeviceInfo knownDeviceInfo) {
			if( Screen == null ) {
				Logger.Instance.Error( "No world model found, hasn't been configured via the SmartEye setup tool creating default" );
				Screen = CreateDefaultScreen( resolution );
			}

			// Known device dimensions, scaled by 0.001, override the parsed or default size, and
			// the device's screen offset replaces LowerMiddle.
			if( knownDeviceInfo is not null ) {
				Screen.Size = new SEPoint2D {
					x = knownDeviceInfo.Width * 0.001,
					y = knownDeviceInfo.Height * 0.001
				};

				if( knownDeviceInfo.SmartEyeInfo is not null ) {
					Screen.LowerMiddle = knownDeviceInfo.SmartEyeInfo.ScreenOffset;
				}
			}

			_cameraRotation = knownDeviceInfo?.SmartEyeInfo?.CameraRotation ?? DefaultCameraRotation;

			if( ScreenMargins == null ) {
				ScreenMargins = new SEScreen { Name = ScreenMarginsName };
			}

			var marginDefinition = knownDeviceInfo?.SmartEyeInfo?.CustomMarginDefinition;
			if( marginDefinition is not null ) {
				// Unequal side margins throw because the horizontal offset and lower middle below
				// keep the screen centred in x.
				if( marginDefinition.Left != marginDefinition.Right ) {
					throw new NotImplementedException( "Support for different left and right margins has not been implemented" );
				}
			}

			ScreenMargins.Size = WithMargins( Screen.Size, marginDefinition );
			ScreenMargins.Resolution = WithMargins( Screen.Resolution, marginDefinition );

			// Both screens share one axis pair, with Y tilted by the camera rotation; YAxis must
			// be set before CalculateMarginsLowerMiddle, which reads it.
			Screen.XAxis = ScreenMargins.XAxis = new SEPoint3D { x = 1 };
			Screen.YAxis = ScreenMargins.YAxis = SEMathEx.ToPoint( SEMathEx.RotateAboutXAxis( new SEVect3D { y = 1 }, _cameraRotation ) );

			ScreenMargins.LowerMiddle = CalculateMarginsLowerMiddle( Screen, marginDefinition );
			_marginToScreenOrigin = CalculateMarginToScreenOriginVector( Screen, ScreenMargins, marginDefinition );

			_isSnappingDisabled = marginDefinition?.IsSnappingDisabled ?? false;

			return this;
		}

		static SEPoint3D CalculateMarginsLowerMiddle(SEScreen screen, CustomMarginDefinition marginDefinition = null) {
			var screenLowerMiddle = SEMathEx.Minus( SEMathEx.ToVector( screen.LowerMiddle ), new SEVect3D { z = 0.01 } );
			// Shifts the screen's lower middle 0.01 toward negative z, then down the screen's Y
			// axis by the bottom margin. That margin is Bottom × screen height when a definition
			// is given, otherwise 10% of the larger screen dimension, the same per-side margin
			// WithMargins adds.
			var marginHeight = marginDefinition != null ? screen.Size.y * marginDefinition.Bottom : Math.Max( screen.Size.x, screen.Size.y ) * MarginsSizeRatioDefault;
			var marginHeightVector = SEMathEx.Scale( SEMathEx.Normalize( SEMathEx.ToVector( screen.YAxis ) ), marginHeight );
			var marginLowerMiddle = SEMathEx.Minus( screenLowerMiddle, marginHeightVector );

			return SEMathEx.ToPoint( marginLowerMiddle );
		}

		static Vector CalculateMarginToScreenOriginVector(SEScreen screen, SEScreen screenMargins, CustomMarginDefinition marginDefinition = null) {
			// Calculate where the origin of the original screen lies on the new margin
			// defaults to the middle unless left-right or top-bottom padding is different
			var marginRatio = marginDefinition != null && (marginDefinition.Top + marginDefinition.Bottom) != 0 ? marginDefinition.Top / (marginDefinition.Top + marginDefinition.Bottom) : 0.5;

			var width = screen.Resolution.x;
			var height = screen.Resolution.y;
			var newWidth = screenMargins.Resolution.x;
			var newHeight = screenMargins.Resolution.y;

			return new Vector( (width - newWidth) * 0.5, (height - newHeight) * marginRatio );
		}

		static SEPoint2D WithMargins(SEPoint2D area, CustomMarginDefinition marginDefinition = null) {
			if( marginDefinition == null ) {
				// The default adds 10% of the larger dimension on every side: 0.5 × 0.3 becomes
				// 0.6 × 0.4.
				var margin = Math.Max( area.x, area.y ) * MarginsSizeRatioDefault;
				return new SEPoint2D {
					x = area.x + margin * 2,
					y = area.y + margin * 2
				};
			}

			// A custom definition grows each axis by its own fractions: Left = Right = 0.1 turns a
			// width of 0.5 into 0.6.
			return new SEPoint2D {
				x = area.x + (area.x * (marginDefinition.Left + marginDefinition.Right)),
				y = area.y + (area.y * (marginDefinition.Top + marginDefinition.Bottom))
			};
		}

		static IEnumerable<SEScreen> ParseSEScreens(string input) {
			var result = Regex.Match( input, SeScreenPattern );
			IEnumerable<SEScreen> parsedSeScreens;
			if( result.Success ) {
				parsedSeScreens = result.Groups.OfType<Group>().Select( g => SEScreen.TryParse( g.Value ) ).Where( s => s != null ).ToList();
			} else {
				parsedSeScreens = Enumerable.Empty<SEScreen>();
			}

			// An empty result is still returned, so the Value setter leaves both screens null and
			// Validate later creates them.
			if( !parsedSeScreens.Any() ) {
				Logger.Instance.Error( "SEWorldModel Failed to parse any SEScreens from " + input );
			}
			return parsedSeScreens;
		}

		/// <summary>
		/// Used when no screen was parsed: size comes from DpiHelper's physical screen size scaled
		/// by 0.001, resolution from the given rectangle, and LowerMiddle from a fixed offset.
		/// </summary>
		static SEScreen CreateDefaultScreen(Int32Rect resolution) => new SEScreen {
			Name = MainScreenName,
			Size = new SEPoint2D {
				x = DpiHelper.PhysicalScreenWidth * 0.001,
				y = DpiHelper.PhysicalScreenHeight * 0.001
			},
			Resolution = new SEPoint2D {
				x = resolution.Width,
				y = resolution.Height
			},
			LowerMiddle = new SEPoint3D {
				x = 0,
				y = 0.008,
				z = -0.005
			}
		};
		public override string ToString() => $"WorldModel: [{Screen}], [{ScreenMargins}]";
	}
}

/*
 * Describes one screen of the SmartEye world model and converts it to and from text. TryParse
 * reads the "name = value" lines of a screen block, and Serialize writes them back either as an
 * indented "Screen : { }" block or on one line. Two helpers map normalized screen points to pixels
 * or to 3D world positions.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using System;
using System.Linq;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
	public class SEScreen
	{
		public string Name { get; set; }
		public SEPoint2D Size { get; set; }
		public SEPoint2D Resolution { get; set; }
		public SEPoint3D LowerMiddle { get; set; }
		public SEPoint3D XAxis { get; set; }
		public SEPoint3D YAxis { get; set; }

		public SEPoint3D ToWorldPoint3D(Point normalizedScreenPoint, double cameraRotation) {
			// Normalized (0,0) is top-left; x is centred and y is flipped so the bottom edge
			// becomes 0. The point is then scaled by Size, tilted about the X axis by
			// cameraRotation and offset by LowerMiddle. For example, (0.5, 1) maps to LowerMiddle
			// itself, and (0.5, 0) lands Size.y along the tilted y direction.
			var xy = new SEPoint3D { x = normalizedScreenPoint.X - 0.5, y = 1 - normalizedScreenPoint.Y };
			var xyz = new SEPoint3D { x = xy.x * Size.x, y = xy.y * Size.y };
			var rotatedXyz = SEMathEx.RotateAboutXAxis( SEMathEx.ToVector( xyz ), cameraRotation );
			return SEMathEx.Add( SEMathEx.ToPoint( rotatedXyz ), LowerMiddle );
		}

		/// <summary>
		/// Scales by Resolution with no offset, so (1, 1) gives (Resolution.x, Resolution.y).
		/// </summary>
		public Point ToScreenPoint(Point normalizedPoint) =>
			new Point( normalizedPoint.X * Resolution.x, normalizedPoint.Y * Resolution.y );

		public static SEScreen TryParse(string value) {
			try {
				var testMeasurementSetup = new SEScreen();
				// Lines are split on \n and trimmed, which also strips a trailing \r. Only lines
				// that split into exactly two parts on " = " are used, so the header and brace
				// lines are skipped.
				var lines = value.Split( new[] { "\n" }, StringSplitOptions.None ).Select( x => x.Trim() );

				var propValues = lines
					.Select( l => l.Split( new[] { " = " }, StringSplitOptions.None ) )
					.Where( p => p.Length == 2 )
					.Select( p => new { name = p[ 0 ], value = p[ 1 ] } );

				foreach( var prop in propValues ) {
					switch( prop.name ) {
						case "name":
							testMeasurementSetup.Name = prop.value;
							break;
						case "lowerMiddle":
							testMeasurementSetup.LowerMiddle = SEDataRegex.TryParse<SEPoint3D>( prop.value );
							break;
						case "size":
							var sizePoint2D = SEDataRegex.TryParse<SEPoint2D>( prop.value );
							testMeasurementSetup.Size = new SEPoint2D { x = sizePoint2D.x, y = sizePoint2D.y };
							break;
						case "resolution":
							testMeasurementSetup.Resolution = SEDataRegex.TryParse<SEPoint2D>( prop.value );
							break;
						case "xAxis":
							testMeasurementSetup.XAxis = SEDataRegex.TryParse<SEPoint3D>( prop.value );
							break;
						case "yAxis":
							testMeasurementSetup.YAxis = SEDataRegex.TryParse<SEPoint3D>( prop.value );
							break;
						// Recognised but not stored.
						case "calibrationPoints":
							break;
						default:
							// Unknown names are logged and skipped; any property never set keeps
							// its default value.
							Logger.Instance.Error( "Unknown SEScreen property name - " + prop.name );
							continue;
					}
				}

				return testMeasurementSetup;
			} catch( Exception ex ) {
				Logger.Instance.Error( $"SEScreen.Parse() Failed to parse {value} - {ex}" );
				return null;
			}
		}

		public string Serialize(bool inLine = false) {
			string[] props = {
				"name = " + Name,
				string.Format( SEWrapper.DataCulture, "lowerMiddle = {0}, {1}, {2}", LowerMiddle.x, LowerMiddle.y, LowerMiddle.z
				),
				string.Format( SEWrapper.DataCulture, "xAxis = {0}, {1}, {2}", XAxis.x, XAxis.y, XAxis.z ),
                string.Format( SEWrapper.DataCulture, "yAxis = {0}, {1}, {2}", YAxis.x, YAxis.y, YAxis.z ),
                string.Format( SEWrapper.DataCulture, "size = {0}, {1}", Size.x, Size.y ),
				string.Format( SEWrapper.DataCulture, "resolution = {0}, {1}", Resolution.x, Resolution.y ), };
			if( inLine ) {
				return string.Join( ", ", props.Where( s => s != null ) );
			}

			// This block form is the one SEWorldModel's screen pattern captures: braces only at
			// the two ends and none inside.
			return "Screen : {\n  " + string.Join( "\n  ", props ) + "\n}";
		}
			
		public override string ToString() => Serialize(true); 
	}
}

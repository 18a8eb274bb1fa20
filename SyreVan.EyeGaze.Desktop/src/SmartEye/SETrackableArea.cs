/*
 * Maps 3D eye positions into normalized coordinates of the camera's field of view. A plane facing
 * the camera is placed at the eyes' mean depth. Its width and height come from where the
 * field-of-view edges cross it, and each eye's x and y are rescaled into that rectangle.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using System;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
	public static class SETrackableArea
	{
		const double VerticalFOV = 23.6;
		const double HorizontalFOV = 29.1;

		readonly static SEVect3D _cameraDirection = new SEVect3D { z = 1 };
		/// <summary>
		/// Half-angle edge directions, obtained by tilting the camera direction (0, 0, 1) about
		/// each axis.
		/// </summary>
		readonly static SEVect3D _verticalFOVEdge = SEMathEx.RotateAboutXAxis( _cameraDirection, SEMathEx.ToRadians( VerticalFOV / 2d ) );
		readonly static SEVect3D _horizontalFOVEdge = SEMathEx.RotateAboutYAxis( _cameraDirection, SEMathEx.ToRadians( HorizontalFOV / 2d ) );
		private const double TrackboxWidthEstimate = 0.35;
		private const double TrackboxHeightEstimate = 0.3;

        public const double TrackboxRangeEstimate = 0.6;
		public const double OptimumDistance = 0.65;

		public static void ProjectOntoNormalizedPlane(SEPoint3D left, SEPoint3D right, out Point normalizedLeft, out Point normalizedRight, out double angle) {
            SEPlane projectionPlane = new SEPlane
			{
				Point = new SEVect3D { z = (left.z + right.z) * 0.5 },
				Normal = _cameraDirection
			};

			var projectionPlaneIntersectionV = SEMathEx.LineIntersection( projectionPlane, default, _horizontalFOVEdge );
			var projectionPlaneIntersectionH = SEMathEx.LineIntersection( projectionPlane, default, _verticalFOVEdge );

			// With a mean eye depth of 0.65, the horizontal half-angle of 14.55° meets the plane
			// near x ≈ 0.169, giving a width of about 0.337. The trackbox estimates are used when
			// there is no intersection or it lies on the axis.
			var projectionPlaneWidth = projectionPlaneIntersectionV.HasValue && projectionPlaneIntersectionV.Value.x != 0 ? Math.Abs( projectionPlaneIntersectionV.Value.x ) * 2 : TrackboxWidthEstimate;
			var projectionPlaneHeight = projectionPlaneIntersectionH.HasValue && projectionPlaneIntersectionH.Value.y != 0 ? Math.Abs( projectionPlaneIntersectionH.Value.y ) * 2 : TrackboxHeightEstimate;

			// The plane centre maps to 0.5, and y is flipped so a larger y gives a smaller
			// normalized Y.
			normalizedLeft = new Point(
			 (left.x + projectionPlaneWidth * 0.5) / projectionPlaneWidth,
			 1 - (left.y + projectionPlaneHeight * 0.5) / projectionPlaneHeight
			);

			normalizedRight = new Point(
			 (right.x + projectionPlaneWidth * 0.5) / projectionPlaneWidth,
			 1 - (right.y + projectionPlaneHeight * 0.5) / projectionPlaneHeight
			);

			// The slope of the left-to-right eye line in degrees; 0 when both eyes share the same
			// normalized Y.
			angle = Math.Atan2( normalizedRight.Y - normalizedLeft.Y, normalizedRight.X - normalizedLeft.X ) * 180 / Math.PI;
		}
	}        
}

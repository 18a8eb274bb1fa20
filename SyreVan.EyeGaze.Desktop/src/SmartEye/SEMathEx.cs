/*
 * Extension helpers for SmartEye 3D vectors and points. They cover arithmetic that returns new
 * values, conversion between the point and vector types, normalization, distance, and rotation
 * about the X and Y axes. LineIntersection combines these into a line–plane intersection.
 * Rotations take radians, and ToRadians converts from degrees.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using System;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public static class SEMathEx
    {
        /// <summary>
        /// Example: 180 gives π.
        /// </summary>
        public static double ToRadians(this double val)
        {
            return (Math.PI / 180) * val;
        }

        public static double Dot(this SEVect3D vec, SEVect3D vecTwo)
        {
            return vec.x* vecTwo.x + vec.y* vecTwo.y + vec.z* vecTwo.z;
        }
        public static SEVect3D Add(this SEVect3D vec, SEVect3D vecTwo)
        {
            return new SEVect3D()
            {
                x = vec.x + vecTwo.x,
                y = vec.y + vecTwo.y,
                z = vec.z + vecTwo.z
            };
        }

        public static SEPoint3D Add(this SEPoint3D p1, SEPoint3D p2)
        {
            return new SEPoint3D()
            {
                x = p1.x + p2.x,
                y = p1.y + p2.y,
                z = p1.z + p2.z
            };
        }

        public static SEVect3D Minus(this SEVect3D vec, SEVect3D vecTwo)
        {
            return new SEVect3D()
            {
                x = vec.x - vecTwo.x,
                y = vec.y - vecTwo.y,
                z = vec.z - vecTwo.z
            };
        }

        public static SEVect3D Scale(this SEVect3D vec, double scale)
        {
            return new SEVect3D()
            {
                x = vec.x * scale,
                y = vec.y * scale,
                z = vec.z * scale

            };
        }

        public static SEVect3D ToVector(this SEPoint3D point)
        {
            return new SEVect3D()
            {
                x = point.x,
                y = point.y,
                z = point.z
            };
        }

        public static SEPoint3D ToPoint(this SEVect3D point)
        {
            return new SEPoint3D()
            {
                x = point.x,
                y = point.y,
                z = point.z
            };
        }

        /// <summary>
        /// Walks from linePoint along the unit direction u by fac = (n·planePoint − n·linePoint) /
        /// (n·u). fac is negative when the plane lies behind linePoint. Example: a plane through
        /// (0,0,1) with normal (0,0,1) and a line from the origin along (0,0,2) give u=(0,0,1),
        /// w=1, fac=1 and the result (0,0,1).
        /// </summary>
        public static SEVect3D? LineIntersection(this SyreVan.EyeGaze.Desktop.SmartEye.SEPlane plane, SEVect3D linePoint, SEVect3D lineDirection)
        {

            var u = lineDirection.Normalize();

            var dot = plane.Normal.Dot(u);

            //line parrallel to plane
            if (dot == 0) return null;

            var w = plane.Normal.Dot(plane.Point) - plane.Normal.Dot(linePoint);
            var fac = w / (plane.Normal.Dot(u));
            return linePoint.Add(u.Scale(fac));
        }

        /// <summary>
        /// A zero-length vector divides 0 by 0, which gives NaN components.
        /// </summary>
        public static SEVect3D Normalize(this SEVect3D vec)
        {
            var len = Math.Sqrt(vec.x * vec.x + vec.y * vec.y + vec.z * vec.z);
            return new SEVect3D()
            {
                x = vec.x / len,
                y = vec.y / len,
                z = vec.z / len
            };
        }

        /// <summary>
        /// Not an extension method; call it as SEMathEx.Distance(a, b).
        /// </summary>
        public static double Distance(SEVect3D vec, SEVect3D vecTwo)
        {
            var dx = vec.x - vecTwo.x;
            var dy = vec.y - vecTwo.y;
            var dz = vec.z - vecTwo.z;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// Rotates by angle radians. Example: (0,1,0) rotated by π/2 gives (0,0,1).
        /// </summary>
        public static SEVect3D RotateAboutXAxis(this SEVect3D point, double angle)
        {
            return new SEVect3D()
            {
                x = point.x,
                y = point.y * Math.Cos(angle) - point.z * Math.Sin(angle),
                z = point.z * Math.Cos(angle) + point.y * Math.Sin(angle)
            };
        }
        /// <summary>
        /// Example: (1,0,0) rotated by π/2 gives (0,0,−1).
        /// </summary>
        public static SEVect3D RotateAboutYAxis(this SEVect3D point, double angle)
        {
            return new SEVect3D()
            {
                x = point.x * Math.Cos(angle) + point.z * Math.Sin(angle),
                y = point.y,
                z = point.z * Math.Cos(angle) - point.x * Math.Sin(angle)
            };
        }
    }
}

/*
 * Plain value types for 2D and 3D points and vectors and for world intersections, each overriding
 * ToString to print its fields. SEWorldIntersectionStruct uses sequential layout, so its fields
 * keep their declared order when marshalled.
 */
using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.SmartEye.API;

public struct SEPoint2D
{
    public double x;
    public double y;

    public override string ToString()
    {
        return $"SEPoint2D({x}, {y})";
    }
}

public struct SEVect2D
{
    public double x;
    public double y;

    public override string ToString()
    {
        return $"SEVect2D({x}, {y})";
    }
}

public struct SEPoint3D
{
    public double x;
    public double y;
    public double z;

    public override string ToString()
    {
        return $"SEPoint3D({x}, {y}, {z})";
    }
}

public struct SEVect3D
{
    public double x;
    public double y;
    public double z;

    public override string ToString()
    {
        return $"SEVect3D({x}, {y}, {z})";
    }
}

/// <summary>
/// CharSet.Auto picks the platform default character set for any string data marshalled with this
/// struct.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public struct SEWorldIntersectionStruct
{
   [MarshalAs(UnmanagedType.Struct)]
   public SEPoint3D worldPoint;

   [MarshalAs(UnmanagedType.Struct)]
   public SEPoint3D objectPoint;

   [MarshalAs(UnmanagedType.Struct)]
   public SEString objectName;

   public override string ToString()
   {
      // Prints the name's value field rather than the SEString itself.
      return $"SEWorldIntersectionStruct: worldPoint:{worldPoint} objectPoint:{objectPoint} name:{objectName.value}"; 
   }
}

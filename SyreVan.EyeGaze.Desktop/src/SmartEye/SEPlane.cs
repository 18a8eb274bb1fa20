/*
 * Describes a plane by a point on it and a normal vector.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;

namespace SyreVan.EyeGaze.Desktop.SmartEye;
public struct SEPlane
{
    public SEVect3D Point;
    public SEVect3D Normal;
}

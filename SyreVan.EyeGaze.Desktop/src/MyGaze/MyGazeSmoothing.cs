/*
 * Builds two preset gaze smoothers: the super one uses deviation constant 5 with a 1000 ms maximum
 * point age, and the extra one uses 10 with 500 ms.
 */
using System;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    public static class MyGazeSmoothing
    {
        public static GazeSmoother CreateSuperSmoother()
        {
            return new GazeSmoother()
            {
                DeviationConst = 5.0,
                MaxPointAge = new TimeSpan(0, 0, 0, 0, 1000),
            };
        }

        public static GazeSmoother CreateExtraSmoother()
        {
            return new GazeSmoother()
            {
                DeviationConst = 10.0,
                MaxPointAge = new TimeSpan(0, 0, 0, 0, 500),
            };
        }
    }
}

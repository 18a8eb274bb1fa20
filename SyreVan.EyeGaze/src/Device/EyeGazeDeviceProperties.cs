/*
 * Describes an eye gaze device by its camera brand and can export it as a string dictionary under
 * the key "Brand".
 */
using System.Collections.Generic;

namespace SyreVan.EyeGaze.Device
{
    public class EyeGazeDeviceProperties
    {
        public EyeGazeCameraType Brand { get; set; }

        public Dictionary<string, string> ToDictionary()
        {
            var props = new Dictionary<string, string>();
            props["Brand"] = Brand.ToString();
            return props;
        }
    }
}

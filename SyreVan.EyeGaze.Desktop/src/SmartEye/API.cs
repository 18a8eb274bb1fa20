/*
 * Data shapes for the JSON-RPC exchange with the SmartEye service: a generic reply envelope
 * holding either a typed result or an error, calibration statistics, a base64-encoded camera image
 * and an illumination-mode wrapper. Replies are read into RpcResponseJson<T>, and callers then
 * inspect Result or Error. The ToString overrides format every number with SEWrapper.DataCulture
 * rather than the thread's current culture.
 */
using System;
using System.Linq;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    /// <summary>
    /// The class constraint keeps T a reference type, so Result can be null when a reply carries
    /// only an Error.
    /// </summary>
    public class RpcResponseJson<T> where T : class
    {
        public string Jsonrpc { get; set; }

        public T Result { get; set; }
        public int Id { get; set; }
        public Error Error { get; set; }
    }

    public class Error
    {
        public long Code { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return
                $"JsonErrorCode:{Code} - {Message}";
        }
    }

    public class CalibrationResults
    {
        // Lower-case property names match the JSON field names.
        public System.Collections.Generic.List<double> stdDev { get; set; }
        public System.Collections.Generic.List<double> accuracy { get; set; }

        public override string ToString()
        {
            // A null list prints as empty brackets, so null stdDev gives "StdDev:[] -
            // Accuracy:[...]" instead of throwing.
            return $"CalibrationResults: StdDev:[{string.Join(", ", stdDev?.Select(x=>x.ToString(SEWrapper.DataCulture)) ?? Enumerable.Empty<string>())}] - " +
                   $"Accuracy:[{string.Join(", ", accuracy?.Select(x => x.ToString(SEWrapper.DataCulture)) ?? Enumerable.Empty<string>())}]";
        }
    }

    public class CalibrationTargetStatistic
    {
        // Lower-case property names match the JSON field names.
        public int targetId { get; set; }
        public System.Collections.Generic.List<double> stdDev { get; set; }
        public System.Collections.Generic.List<double> accuracy { get; set; }
        public System.Collections.Generic.List<double> errorsxl { get; set; }
        public System.Collections.Generic.List<double> errorsyl { get; set; }
        public System.Collections.Generic.List<double> errorsxr { get; set; }
        public System.Collections.Generic.List<double> errorsyr { get; set; }

        public override string ToString()
        {
            // Produces the same text as CalibrationResults, including its "CalibrationResults:"
            // prefix; targetId and the four per-eye error lists are not printed.
            return $"CalibrationResults: StdDev:[{string.Join(", ", stdDev?.Select(x => x.ToString(SEWrapper.DataCulture)) ?? Enumerable.Empty<string>())}] - " +
                   $"Accuracy:[{string.Join(", ", accuracy?.Select(x => x.ToString(SEWrapper.DataCulture)) ?? Enumerable.Empty<string>())}]";
        }
    }

    public class CameraImage
    {
        public int cameraIndex { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public int stride { get; set; }
        public string imageData { get; set; }

        /// <summary>
        /// Decodes imageData again on every call. A null imageData throws ArgumentNullException,
        /// and malformed base64 throws FormatException.
        /// </summary>
        public byte[] GetData()
        {
            return Convert.FromBase64String(imageData);
        }
    }

    public class SmartEyeIlluminationMode
    {
        public IlluminationMode IlluminationMode {set;get;}
    }
}

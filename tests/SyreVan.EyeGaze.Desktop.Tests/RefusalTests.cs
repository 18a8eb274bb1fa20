using System.Linq;
using SyreVan.EyeGaze.Device;
using static SyreVan.EyeGaze.Desktop.Tests.StandIns;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>The trackers found on this computer, and the licence checks that refuse the unlicensed ones.</summary>
    public class DetectionAndLicenceTests : DriverTestBase
    {
        [Fact]
        public void Auto_detection_finds_the_plugged_in_trackers()
        {
            eyetech_standin_plug(1);
            irisbond_duo_plug(1);
            global::Tobii.StreamEngine.Tracker.PluggedIn = true;
            PlugInUsb("EyeTech VT3", "EyeTech Digital Systems");
            PlugInUsb("SMI RED Camera", "SMI");

            var detected = Service.AutoDetectCameras().Result.ToList();

            Assert.Equal(new[] { EyeGazeCameraType.Tobii, EyeGazeCameraType.EyeTech, EyeGazeCameraType.MyGaze, EyeGazeCameraType.Irisbond }.OrderBy(t => t),
                detected.OrderBy(t => t));
        }

        [Fact]
        public void A_tobii_tracker_off_the_whitelist_is_refused_as_incompatible()
        {
            global::Tobii.StreamEngine.Tracker.PluggedIn = true;

            // No licence has been set for Tobii before this connection attempt.
            FailToConnect(EyeGazeCameraType.Tobii, "Incompatible tracker");
        }

        [Fact]
        public void A_tobii_licence_the_tracker_cannot_validate_refuses_the_connection()
        {
            global::Tobii.StreamEngine.Tracker.PluggedIn = true;
            Service.SetLicence(EyeGazeCameraType.Tobii, "a licence key");

            FailToConnect(EyeGazeCameraType.Tobii, "Failed to connect");

            Assert.Contains(Log.Lines, l => l.Contains("TOBII_LICENSE_VALIDATION_RESULT_TAMPERED"));
        }

        [Fact]
        public void An_irisbond_tracker_without_a_valid_licence_does_not_start()
        {
            irisbond_duo_plug(1);

            var camera = FailToConnect(EyeGazeCameraType.Irisbond, "Failed to connect");

            Assert.Equal(1, irisbond_duo_licence_given());
            Assert.NotEqual(EyeGazeDeviceStatus.Connected, camera.Status);
        }

        [Fact]
        public void A_mygaze_tracker_reports_its_expired_evaluation()
        {
            PlugInUsb("SMI RED Camera", "SMI");

            FailToConnect(EyeGazeCameraType.MyGaze, "MyGaze evaluation expired");

            Assert.Equal(1, mygaze_standin_licence_given());
        }

        [Fact]
        public void A_mygaze_tracker_that_is_not_plugged_in_is_not_detected()
        {
            FailToConnect(EyeGazeCameraType.MyGaze, "Device not detected");
        }
    }
}

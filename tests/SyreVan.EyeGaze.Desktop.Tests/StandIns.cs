using System.Runtime.InteropServices;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>What the tests tell the C stand-ins of the trackers: where the user looks, what is plugged in.</summary>
    internal static class StandIns
    {
        [DllImport("lctigaze.dll")] public static extern void lc_standin_look(int found, int x, int y);
        [DllImport("lctigaze.dll")] public static extern int lc_standin_is_calibrated();
        [DllImport("lctigaze.dll")] public static extern int lc_standin_calibration_points();
        [DllImport("lctigaze.dll")] public static extern int lc_standin_target_diameter();
        [DllImport("lctigaze.dll")] public static extern void lc_standin_escape_calibration(int escape);

        [DllImport("SeeTechCom.dll")] public static extern void seetech_standin_look(int onScreen, double x, double y);
        [DllImport("SeeTechCom.dll")] public static extern void seetech_standin_blink();
        [DllImport("SeeTechCom.dll")] public static extern int seetech_standin_calibration_type();
        [DllImport("SeeTechCom.dll")] public static extern int seetech_standin_eyes();

        [DllImport("QuickLink2.dll")] public static extern void eyetech_standin_plug(int pluggedIn);
        [DllImport("QuickLink2.dll")] public static extern void eyetech_standin_look(int onScreen, float xPercent, float yPercent, float distanceCm);
        [DllImport("QuickLink2.dll")] public static extern int eyetech_standin_indicator(int which);

        /// <summary>
        /// Both Irisbond libraries export irisbond_standin_plug, and EntryPoint binds that one
        /// export name to a differently named method per library.
        /// </summary>
        [DllImport("IrisbondAPI.dll", EntryPoint = "irisbond_standin_plug")] public static extern void irisbond_duo_plug(int pluggedIn);
        [DllImport("IrisbondAPI.dll", EntryPoint = "irisbond_standin_licence_given")] public static extern int irisbond_duo_licence_given();
        [DllImport("IrisbondHiruAPI.dll", EntryPoint = "irisbond_standin_plug")] public static extern void irisbond_hiru_plug(int pluggedIn);

        [DllImport("myGazeAPI.dll")] public static extern int mygaze_standin_licence_given();

        /// <summary>
        /// onScreen and eyesOpen are passed as 1 or 0 by the tests; the distance goes through as
        /// given, 0.65 in the Smart Eye tests.
        /// </summary>
        [DllImport("SEJsonRpc.dll")] public static extern void se_standin_look(int onScreen, double x, double y, double distance, int eyesOpen);
        [DllImport("SEJsonRpc.dll")] public static extern int se_standin_is_tracking();
        [DllImport("SEJsonRpc.dll")] public static extern int se_standin_illumination_mode();
    }
}

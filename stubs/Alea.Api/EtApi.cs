// Stands in for the IntelliGaze eye tracker's client library (Alea.Api) and, behind it, the IntelliGaze server
// and its camera (a device): the members the eye gaze drivers call. The "camera" is the Tracker class below: the
// gaze, blinks and eye positions a test puts in front of it reach the client's callbacks while data streams;
// calibrations walk the pattern's targets and score each from the gaze looked at while it was shown.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Alea.Api
{
    public enum ApiError
    {
        OK = 0,
        RESOURCE_UNAVAILABLE,
        NOT_CONNECTED,
        INVALID_PARAMETER,
        FILE_NOT_FOUND,
        ADDITIONAL_ATTRIBUTES,
        CALIBRATION_NOT_RUNNING,
    }

    public enum EyeTypeEnum { ANY_EYE, LEFT_ONLY, RIGHT_ONLY, BOTH_ONLY, BOTH_ALWAYS_ONLY }

    public enum PointLocationEnum { NORMAL_SPHERICAL, NORMAL_RECT }

    public enum StartStopParameterEnum { START = 1, STOP = 0 }

    [StructLayout(LayoutKind.Sequential)]
    public struct Fixation
    {
        public int positionX;
        public int positionY;
        public int dispersionX;
        public int dispersionY;
        public int duration;
        public int timeStamp;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Blink
    {
        public int positionX;
        public int positionY;
        public int duration;
        public int timeStamp;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct EyeStatus
    {
        public double leftEyeX;
        public double leftEyeY;
        public double leftEyeZ;
        public double rightEyeX;
        public double rightEyeY;
        public double rightEyeZ;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RawData
    {
        public int positionX;
        public int positionY;
        public int timeStamp;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ServerCalibrationStatus
    {
        public int currentPoint;
        public int posX;
        public int posY;
        [MarshalAs(UnmanagedType.I1)] public bool fixation;
        [MarshalAs(UnmanagedType.I1)] public bool acceptWarning;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ServerCalibrationResult
    {
        public int P1, P2, P3, P4, P5, P6, P7, P8, P9, P10, P11, P12, P13, P14, P15, P16;
    }

    public delegate void FixationDelegate(ref Fixation data, IntPtr userData);
    public delegate void BlinkDelegate(ref Blink data, IntPtr userData);
    public delegate void EyeStatusDelegate(ref EyeStatus data, IntPtr userData);
    public delegate void RawDataDelegate(ref RawData data, IntPtr userData);
    public delegate void CalibrationStatusDelegate(ref ServerCalibrationStatus data, IntPtr userData);
    public delegate void ResultCalibrationDelegate(ref ServerCalibrationResult data, IntPtr userData);
    public delegate void CalibrationDoneDelegate(ref int data, [MarshalAs(UnmanagedType.I1)] bool improvement, IntPtr userData);

    /// <summary>The client: each call goes to the one tracker of this machine.</summary>
    public class EtApi
    {
        public ApiError Open(string clientName) => Tracker.Open();
        public ApiError Close() => Tracker.Close();
        public ApiError IsOpen(out bool isOpen) { isOpen = Tracker.IsOpen; return ApiError.OK; }
        public ApiError ExitServer() { Tracker.ServerRunning = false; return Tracker.Close(); }

        public ApiError Version(out int major, out int minor, out int revision, out int subRevision)
        {
            major = 5; minor = 4; revision = 0; subRevision = 0;
            return Tracker.IsOpen ? ApiError.OK : ApiError.NOT_CONNECTED;
        }

        public ApiError DataStreaming(int startStop) => Tracker.Call(() => Tracker.Streaming = startStop == (int)StartStopParameterEnum.START);
        public ApiError ShowStatusWindow(int x, int y, int width, int height) => Tracker.Call(() => Tracker.StatusWindowShown = true);
        public ApiError HideStatusWindow() => Tracker.Call(() => Tracker.StatusWindowShown = false);
        // The client keeps the blink parameters, open or not, and hands them to the server.
        public ApiError SetBlinkParameter(int minimum, int maximum) { Tracker.BlinkMinimum = minimum; Tracker.BlinkMaximum = maximum; return ApiError.OK; }

        /// <summary>
        /// The userData given at registration is not kept in this stub, and every callback below is
        /// invoked with IntPtr.Zero as its userData instead.
        /// </summary>
        public ApiError SetFixationCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.FixationCallback, function);
        public ApiError SetBlinkCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.BlinkCallback, function);
        public ApiError SetEyeStatusCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.EyeStatusCallback, function);
        public ApiError SetRawDataCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.RawDataCallback, function);
        public ApiError SetCalibrationStatusCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.CalibrationStatusCallback, function);
        public ApiError SetCalibrationResultCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.CalibrationResultCallback, function);
        public ApiError SetCalibrationDoneCB64(long function, IntPtr userData) => Tracker.SetCallback(ref Tracker.CalibrationDoneCallback, function);

        public ApiError SaveCalibration(string profile) => Tracker.SaveProfile(profile);
        public ApiError LoadCalibration(string profile) => Tracker.LoadProfile(profile);

        /// <summary>
        /// Only points is used in this stub: the display, eye, filtering, colour and screen
        /// arguments have no effect on the calibration run.
        /// </summary>
        public ApiError PerformCalibration(int points, PointLocationEnum location, bool showCalibrationResult, bool showAnimations,
            bool showValidationScreen, EyeTypeEnum eyeToUse, bool improveCalibration, bool smartFiltering, bool useExternalResultViewer,
            int backgroundColor, int forgroundColor, string screenPath)
            => Tracker.StartCalibration(points, clientDrawn: false);

        /// <summary>
        /// As with PerformCalibration, every argument but points is ignored here.
        /// </summary>
        public ApiError StartCalibration(int points, PointLocationEnum location, bool showCalibrationResult, EyeTypeEnum eyeToUse,
            bool improveCalibration, bool smartFiltering, bool autoAccept)
            => Tracker.StartCalibration(points, clientDrawn: true);

        public ApiError StopCalibration() => Tracker.StopCalibration();

        public ApiError CalibrationStatus(bool isMoving, bool isHot, bool acceptPoint) => Tracker.ClientTargetState(isMoving, isHot, acceptPoint);
    }

    /// <summary>The IntelliGaze server and its camera, as a test drives them.</summary>
    public static class Tracker
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, int> _profiles = new Dictionary<string, int>();
        internal static IntPtr FixationCallback, BlinkCallback, EyeStatusCallback, RawDataCallback;
        internal static IntPtr CalibrationStatusCallback, CalibrationResultCallback, CalibrationDoneCallback;
        private static (double X, double Y) _gaze;
        private static int _calibration;
        private static CancellationTokenSource _calibrating;
        private static volatile bool _clientAccepted;

        /// <summary>Whether the server answers (it is running and the camera is plugged in).</summary>
        public static bool ServerRunning { get; set; } = true;
        public static bool IsOpen { get; private set; }
        public static bool Streaming { get; internal set; }
        public static bool StatusWindowShown { get; internal set; }
        public static int BlinkMinimum { get; internal set; }
        public static int BlinkMaximum { get; internal set; }
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;

        /// <summary>The calibration the server holds: the number of the calibration, 0 for none.</summary>
        public static int CurrentCalibration => _calibration;

        /// <summary>Each target shown in the last calibration, in pixels.</summary>
        public static List<(int X, int Y)> Targets { get; } = new List<(int, int)>();

        internal static ApiError Open()
        {
            if (!ServerRunning) return ApiError.RESOURCE_UNAVAILABLE;
            IsOpen = true;
            return ApiError.OK;
        }

        internal static ApiError Close()
        {
            IsOpen = false;
            return ApiError.OK;
        }

        internal static ApiError Call(Action action)
        {
            if (!IsOpen) return ApiError.NOT_CONNECTED;
            action();
            return ApiError.OK;
        }

        internal static ApiError SetCallback(ref IntPtr slot, long function)
        {
            slot = new IntPtr(function);
            return ApiError.OK;
        }

        /// <summary>The user looks at a point of the screen (pixels), holding the gaze there.</summary>
        public static void Look(int x, int y)
        {
            _gaze = (x, y);
            if (!IsOpen || !Streaming || FixationCallback == IntPtr.Zero) return;
            var fixation = new Fixation { positionX = x, positionY = y, dispersionX = 12, dispersionY = 9, duration = 100, timeStamp = Environment.TickCount };
            Marshal.GetDelegateForFunctionPointer<FixationDelegate>(FixationCallback)(ref fixation, IntPtr.Zero);
        }

        /// <summary>The user blinks for the given time, looking at a point.</summary>
        public static void Blink(int x, int y, int durationMs)
        {
            if (!IsOpen || BlinkCallback == IntPtr.Zero || durationMs < BlinkMinimum || durationMs > BlinkMaximum) return;
            var blink = new Blink { positionX = x, positionY = y, duration = durationMs, timeStamp = Environment.TickCount };
            Marshal.GetDelegateForFunctionPointer<BlinkDelegate>(BlinkCallback)(ref blink, IntPtr.Zero);
        }

        /// <summary>The eyes are where the camera sees them (normalised, z the distance); a negative value is an eye not found.</summary>
        public static void EyesAt(double leftX, double leftY, double leftZ, double rightX, double rightY, double rightZ)
        {
            if (!IsOpen || EyeStatusCallback == IntPtr.Zero) return;
            var status = new EyeStatus { leftEyeX = leftX, leftEyeY = leftY, leftEyeZ = leftZ, rightEyeX = rightX, rightEyeY = rightY, rightEyeZ = rightZ };
            Marshal.GetDelegateForFunctionPointer<EyeStatusDelegate>(EyeStatusCallback)(ref status, IntPtr.Zero);
        }

        internal static ApiError SaveProfile(string profile)
        {
            if (!IsOpen) return ApiError.NOT_CONNECTED;
            lock (_lock) _profiles[profile] = _calibration;
            return ApiError.OK;
        }

        internal static ApiError LoadProfile(string profile)
        {
            if (!IsOpen) return ApiError.NOT_CONNECTED;
            lock (_lock)
            {
                if (!_profiles.TryGetValue(profile, out var calibration)) return ApiError.FILE_NOT_FOUND;
                _calibration = calibration;
            }
            return ApiError.OK;
        }

        internal static ApiError StartCalibration(int points, bool clientDrawn)
        {
            if (!IsOpen) return ApiError.NOT_CONNECTED;
            var positions = Grid(points);
            if (positions == null) return ApiError.INVALID_PARAMETER;
            var cancel = new CancellationTokenSource();
            _calibrating = cancel;
            Targets.Clear();
            Task.Run(() => RunCalibration(positions, clientDrawn, cancel.Token));
            return ApiError.OK;
        }

        internal static ApiError StopCalibration()
        {
            _calibrating?.Cancel();
            return IsOpen ? ApiError.OK : ApiError.NOT_CONNECTED;
        }

        internal static ApiError ClientTargetState(bool isMoving, bool isHot, bool acceptPoint)
        {
            if (_calibrating == null) return ApiError.CALIBRATION_NOT_RUNNING;
            if (!isMoving && (isHot || acceptPoint)) _clientAccepted = true;
            return ApiError.OK;
        }

        private static void RunCalibration(List<(int X, int Y)> positions, bool clientDrawn, CancellationToken cancel)
        {
            var scores = new int[16];
            for (var i = 0; i < positions.Count && !cancel.IsCancellationRequested; i++)
            {
                Targets.Add(positions[i]);
                _clientAccepted = false;
                var end = DateTime.Now.AddSeconds(clientDrawn ? 20 : 0.3);
                while (!cancel.IsCancellationRequested && DateTime.Now < end && !(clientDrawn && _clientAccepted))
                {
                    if (clientDrawn && CalibrationStatusCallback != IntPtr.Zero)
                    {
                        var status = new ServerCalibrationStatus { currentPoint = i + 1, posX = positions[i].X, posY = positions[i].Y, fixation = IsLookingAt(positions[i]) };
                        Marshal.GetDelegateForFunctionPointer<CalibrationStatusDelegate>(CalibrationStatusCallback)(ref status, IntPtr.Zero);
                    }
                    Thread.Sleep(20);
                }
                scores[i] = Score(positions[i]);
            }
            _calibrating = null;
            if (cancel.IsCancellationRequested) return;

            var result = new ServerCalibrationResult
            {
                P1 = scores[0], P2 = scores[1], P3 = scores[2], P4 = scores[3], P5 = scores[4], P6 = scores[5], P7 = scores[6], P8 = scores[7],
                P9 = scores[8], P10 = scores[9], P11 = scores[10], P12 = scores[11], P13 = scores[12], P14 = scores[13], P15 = scores[14], P16 = scores[15],
            };
            if (CalibrationResultCallback != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer<ResultCalibrationDelegate>(CalibrationResultCallback)(ref result, IntPtr.Zero);
            var done = 0;
            for (var i = 0; i < positions.Count; i++) if (scores[i] < 2) done = 2;
            if (done == 0) _calibration++;
            if (CalibrationDoneCallback != IntPtr.Zero)
                Marshal.GetDelegateForFunctionPointer<CalibrationDoneDelegate>(CalibrationDoneCallback)(ref done, false, IntPtr.Zero);
        }

        private static bool IsLookingAt((int X, int Y) target) => Distance(target) < 0.05;

        private static double Distance((int X, int Y) target)
            => Math.Sqrt(Math.Pow((_gaze.X - target.X) / ScreenWidth, 2) + Math.Pow((_gaze.Y - target.Y) / ScreenHeight, 2));

        // 4 (best) for a gaze within 5% of the screen from the target, down to 1 beyond 20%.
        private static int Score((int X, int Y) target)
        {
            var d = Distance(target);
            return d < 0.05 ? 4 : d < 0.1 ? 3 : d < 0.2 ? 2 : 1;
        }

        // The targets of a pattern of 1, 5, 9 or 16 points, 10% in from the edges of the screen.
        private static List<(int X, int Y)> Grid(int points)
        {
            double[] xs, ys;
            switch (points)
            {
                case 1: return new List<(int, int)> { (ScreenWidth / 2, ScreenHeight / 2) };
                case 5:
                    return new List<(int, int)>
                    {
                        (ScreenWidth / 10, ScreenHeight / 10), (ScreenWidth * 9 / 10, ScreenHeight / 10), (ScreenWidth / 2, ScreenHeight / 2),
                        (ScreenWidth / 10, ScreenHeight * 9 / 10), (ScreenWidth * 9 / 10, ScreenHeight * 9 / 10),
                    };
                case 9: xs = ys = new[] { 0.1, 0.5, 0.9 }; break;
                case 16: xs = ys = new[] { 0.1, 0.366, 0.633, 0.9 }; break;
                default: return null;
            }
            var list = new List<(int, int)>();
            foreach (var y in ys)
                foreach (var x in xs)
                    list.Add(((int)(x * ScreenWidth), (int)(y * ScreenHeight)));
            return list;
        }
    }
}

using System;
#if WINDOWS
using System.Drawing;
#endif
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
#if WINDOWS
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
#endif
using SyreVan.EyeGaze.Desktop.Util;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;
#if WINDOWS
using Color = System.Drawing.Color;
#endif

namespace SyreVan.EyeGaze.Desktop.LC
{
    /// <summary>
    /// Provides a wrapper API for the Tracking Algorithm (LC Technologies EyeGaze Edge Analysis Software).
    /// </summary>
    public static class LCWrapper
    {
        #region Interop Functions

        internal const string dllName = "lctigaze.dll";
        internal static LCDllHelper DllHelper = new LCDllHelper();

        [DllImport(dllName, EntryPoint = "EgInit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern int Unmanaged_EgInit(SafeUnmanagedStructHandle eyeGazeControl);

        [DllImport(dllName, EntryPoint = "EgCalibrate", CallingConvention = CallingConvention.Cdecl)]
        static extern void Unmanaged_EgCalibrate(SafeUnmanagedStructHandle eyeGazeControl, IntPtr hWnd, int iCalAppType);

        [DllImport(dllName, EntryPoint = "EgCalibrate1", CallingConvention = CallingConvention.Cdecl)]
        static extern void Unmanaged_EgCalibrate1(SafeUnmanagedStructHandle eyeGazeControl, IntPtr hWnd, int iCalAppType);

        [DllImport(dllName, EntryPoint = "EgCalibrate2", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        static extern void Unmanaged_EgCalibrate2(SafeUnmanagedStructHandle eyeGazeControl, int iCalAppType);

        [DllImport(dllName, EntryPoint = "EgGetData", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgGetData(SafeUnmanagedStructHandle eyeGazeControl);

        [DllImport(dllName, EntryPoint = "EgGetEvent", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgGetEvent(SafeUnmanagedStructHandle eyeGazeControl, IntPtr pv);

        [DllImport(dllName, EntryPoint = "EgGetVersion", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgGetVersion();

        [DllImport(dllName, EntryPoint = "EgExit", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgExit(SafeUnmanagedStructHandle eyeGazeControl);

        [DllImport(dllName, EntryPoint = "EgGetApplicationStartTimeSec", CallingConvention = CallingConvention.Cdecl)]
        static extern double Unmanaged_EgGetApplicationStartTimeSec();

        [DllImport(dllName, EntryPoint = "EgReadCalibrationData", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgReadCalibrationData(SafeUnmanagedStructHandle eyeGazeControl);

        [DllImport(dllName, EntryPoint = "EgSetCalibrationParms", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgSetCalibrationParms(SafeUnmanagedStructHandle eyeGazeControl, SafeUnmanagedStructHandle calibrationParameters);

        [DllImport(dllName, EntryPoint = "EgErrorNumberToText", CallingConvention = CallingConvention.Cdecl)]
        static extern int Unmanaged_EgErrorNumberToText(int iErrorNumber, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder achMessage,
            int iMessageLen);

        #endregion Core API Functions

        #region Eye Image API Functions

        // Eye Image API shared library entry point
        /// <summary>Initializes the specified eye image tool.</summary>
        /// <param name="stEyeImageInfo">Eye image information.</param>
        /// <param name="iImageReductionFactor">Number of rows and columns to skip</param>
        [DllImport(dllName, EntryPoint = "EgEyeImageInit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern IntPtr Unmanaged_EgEyeImageInit(SafeUnmanagedStructHandle stEyeImageInfo, int iImageReductionFactor);

        [DllImport(dllName, EntryPoint = "EgEyeImageDisplay", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern void Unmanaged_EgEyeImageDisplayt(int iVis, int iX, int iY, int iWidth, int iHeight, SafeHandle hdc);

        [DllImport(dllName, EntryPoint = "EgEyeImageDraw", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern int Unmanaged_EgEyeImageDrawt(int iDisplayState);

        [DllImport(dllName, EntryPoint = "EgEyeImageExit", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        private static extern void Unmanaged_EgEyeImageExit(int iDisplayState);

        #endregion

        static SafeUnmanagedStructHandle _safeEyeGazeControl;
        static SafeUnmanagedStructHandle _safeImageInfo;
        static StEyeImageInfo _imageInfo;
#if WINDOWS
        static BitmapSizeOptions _bitmapSizeOptions;
        static Bitmap _monitorBitmap;
#endif

        public static event EventHandler<VideoMonitorFrameArgs> MonitorUpdate;

        public static bool IsDataStructValid
        {
            get
            {
                if (_safeEyeGazeControl == null)
                    return false;
                var control = _safeEyeGazeControl.GetValue<StEgControl>();
                return control.hEyegaze != IntPtr.Zero;
            }
        }

        internal static LCError Init(ref StEgControl control)
        {
            DisposeResources();
            _safeEyeGazeControl = new SafeUnmanagedStructHandle(control);
            int ecode = Unmanaged_EgInit(_safeEyeGazeControl);
            EvaluateErrorCode(ecode);
            if (ecode != 0)
                return (LCError)ecode;
            _safeImageInfo = new SafeUnmanagedStructHandle(new StEyeImageInfo());
            Unmanaged_EgEyeImageInit(_safeImageInfo, 4);
            _imageInfo = _safeImageInfo.GetValue<StEyeImageInfo>();
#if WINDOWS
            _monitorBitmap = new Bitmap(_imageInfo.iWidth, _imageInfo.iHeight);
            _bitmapSizeOptions = BitmapSizeOptions.FromWidthAndHeight(_imageInfo.iWidth, _imageInfo.iHeight);
#endif
            return (LCError)ecode;
        }

        internal static void Calibrate(IntPtr hWnd, LCCalibrationDisability iCalAppType)
        {
            if (IsDataStructValid)
                Unmanaged_EgCalibrate(_safeEyeGazeControl, hWnd, (int)iCalAppType);
        }

        internal static void Calibrate1(IntPtr hWnd, LCCalibrationDisability iCalAppType)
        {
            if (IsDataStructValid)
                Unmanaged_EgCalibrate1(_safeEyeGazeControl, hWnd, (int)iCalAppType);
        }

        internal static void Calibrate2(LCCalibrationDisability iCalAppType)
        {
            if (IsDataStructValid)
                Unmanaged_EgCalibrate2(_safeEyeGazeControl, (int)iCalAppType);
        }

        internal static LCError GetData(out StEgData data)
        {
            int gotData = -1;
            var control = _safeEyeGazeControl.GetValue<StEgControl>();
            while (control.iNPointsAvailable > 0 || gotData == -1)
            {
                gotData = Unmanaged_EgGetData(_safeEyeGazeControl);
                control = _safeEyeGazeControl.GetValue<StEgControl>();
                EvaluateErrorCode(gotData);
                if (gotData != 0)
                {
                    data = new StEgData();
                    return (LCError)gotData;
                }
            }
            UpdateMonitorImage();
            data = (StEgData)Marshal.PtrToStructure(control.stEgDataPointer, typeof(StEgData));
            return (LCError)gotData;
        }

        internal static void GetEvent(IntPtr pv)
        {
            EvaluateErrorCode(Unmanaged_EgGetEvent(_safeEyeGazeControl, pv));
        }

        internal static int GetVersion()
        {
            return Unmanaged_EgGetVersion();
        }

        internal static void Exit()
        {
            EvaluateErrorCode(Unmanaged_EgExit(_safeEyeGazeControl));
            DisposeResources();
        }

        internal static double GetApplicationStartTimeSec()
        {
            return Unmanaged_EgGetApplicationStartTimeSec();
        }

        internal static void ReadCalibrationData()
        {
            EvaluateErrorCode(Unmanaged_EgReadCalibrationData(_safeEyeGazeControl));
        }

        internal static void SetCalibrationParms(ref StEgCalParms calibrationParameters)
        {
            using (var calibrationParams = new SafeUnmanagedStructHandle(calibrationParameters))
                EvaluateErrorCode(Unmanaged_EgSetCalibrationParms(_safeEyeGazeControl, calibrationParams));
        }

        static void EvaluateErrorCode(int error, [CallerMemberName] string memberName = "")
        {
            if (error != 0)
            {
                Logger.Instance.ErrorFormat("LC Error calling {0} - {1}", memberName, ErrorNumberToText(error));
            }
        }

        internal static string ErrorNumberToText(int errorNumber)
        {
            var text = new StringBuilder(80);
            Unmanaged_EgErrorNumberToText(errorNumber, text, 80);
            if (text.Length >= 2)
                return text.ToString();
            return errorNumber.ToString();
        }

        static void UpdateMonitorImage()
        {
#if WINDOWS
            MonitorUpdate?.Invoke(null, new LCVideoMonitorFrameArgs
            {
                Width = _imageInfo.iWidth,
                Height = _imageInfo.iHeight,
                Image = CreateBitmapSource()
            });
#endif
        }

#if WINDOWS

        private static BitmapSource CreateBitmapSource()
        {
            using (var hdc = new SafeHDCHandle(_monitorBitmap))
            {
                Unmanaged_EgEyeImageDisplayt(0, 0, 0, _imageInfo.iWidth, _imageInfo.iHeight, hdc);
            }
            using (var handle = new SafeHBitmapHandle(_monitorBitmap.GetHbitmap()))
            {
                var bitmap = Imaging.CreateBitmapSourceFromHBitmap(handle.DangerousGetHandle(), IntPtr.Zero, Int32Rect.Empty, _bitmapSizeOptions);
                bitmap.Freeze();
                return bitmap;
            }
        }
#endif

        private static void DisposeResources()
        {
            if (_safeImageInfo != null)
            {
                Unmanaged_EgEyeImageExit(0);
                _safeImageInfo.Dispose();
                _safeImageInfo = null;
            }
            if (_safeEyeGazeControl != null)
            {
                _safeEyeGazeControl.Dispose();
                _safeEyeGazeControl = null;
            }

#if WINDOWS
            if (_monitorBitmap != null)
            {
                _monitorBitmap.Dispose();
                _monitorBitmap = null;
            }
#endif
        }
    }
}

/*
 * Collects calibration callbacks from the static AleaWrapper events into one blocking queue so
 * that one consumer thread can read them in batches. The constructor subscribes the handlers
 * through AddDisposableEventHandler, so disposing the object detaches them. Per-point score lists
 * and final CalibrationResult values are always queued, and raw ServerCalibrationStatus values are
 * queued only when the constructor is asked for them. Cancel ends a pending wait, and the reader
 * then gets a synthetic Restarted result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Alea.Api;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.Alea;

public class AleaCalibrationEvents : DisposableBase
{
    readonly BlockingCollection<object> _eventCollection = new();
    readonly CancellationTokenSource _cancellationTokenSource;

    public AleaCalibrationEvents(bool includeCalibrationStatusEvents = false)
    {
        _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
        _eventCollection = AddDisposable(new BlockingCollection<object>());

        // The callback thread puts each per-point score list into the queue, and
        // RunCalibrationProcess keeps the last one as the calibration scores.
        AddDisposableEventHandler<ResultCalibrationDelegate>(h => AleaWrapper.CalibrationResultsReceived += h,
            h => AleaWrapper.CalibrationResultsReceived -= h, OnCalibrationResultsReceived);
        AddDisposableEventHandler<CalibrationDoneDelegate>(h => AleaWrapper.CalibrationResultReceived += h,
            h => AleaWrapper.CalibrationResultReceived -= h, (ref int data, bool improvment, nint userData) =>
            {
                // Converts the numeric completion code into a CalibrationResult; the improvment
                // flag and userData are ignored.
                _eventCollection.Add(ConvertCalibrationResult(data));
            });

        if (includeCalibrationStatusEvents)
        {
            AddDisposableEventHandler<CalibrationStatusDelegate>(h => AleaWrapper.CalibrationStatusReceived += h,
                h => AleaWrapper.CalibrationStatusReceived -= h,
                (ref ServerCalibrationStatus data, nint c) => _eventCollection.Add(data));
        }
    }

    public void Cancel()
    {
        _cancellationTokenSource.Cancel();
    }

    public List<object> TryGetEvents()
    {
        try
        {
            // Returns whatever has been queued, waiting on the token; calling Cancel ends the wait
            // with OperationCanceledException.
            return _eventCollection.TakeAll(_cancellationTokenSource.Token);
        }
        catch (OperationCanceledException)
        {
            Logger.Instance.Trace($"{nameof(AleaCalibrationEvents)}.{nameof(TryGetEvents)} cancellation requested");
            // A cancelled wait is reported as a Restarted result, so the caller's loop ends and
            // the previous calibration is restored.
            return [CalibrationResult.Restarted];
        }
        catch (Exception e)
        {
            Logger.Instance.Error($"Unexpected error waiting for Alea calibration events - {e}");
            return [CalibrationResult.Error];
        }
    }

    void OnCalibrationResultsReceived(ref ServerCalibrationResult scr, IntPtr userData)
    {
        // Zero entries are dropped, so slots P1–P9 set and P10–P16 zero give a list of nine;
        // SetNewCalibrationResults later requires this count to match the pattern's target count.
        var points = new List<int>
        {
            scr.P1, scr.P2, scr.P3, scr.P4, scr.P5, scr.P6, scr.P7, scr.P8, scr.P9, scr.P10, scr.P11, scr.P12,
            scr.P13, scr.P14, scr.P15, scr.P16
        }.Where(s => s != 0).ToList();
        Logger.Instance.Trace("Alea calibration results raw = {0}", string.Join(", ", points));
        _eventCollection.Add(points);
    }

    static CalibrationResult ConvertCalibrationResult(int data)
    {
        // Codes 0 and 1 both mean success; any code other than 0–4 throws inside the SDK callback.
        return data switch
        {
            0 => CalibrationResult.Success,
            1 => CalibrationResult.Success,
            2 => CalibrationResult.RecalibrateRequested,
            3 => CalibrationResult.RecalibrateAutomatically,
            4 => CalibrationResult.Error,
            _ => throw new ArgumentException("Unexpected calibration result"),
        };
    }
}

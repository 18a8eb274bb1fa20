/*
 * Exposes an IrisbondDevice to the gaze monitor view. Gaze frames pass straight through to the
 * device's FrameReceived event, while camera images are streamed only while a video handler is
 * subscribed. Each image frame also replays the latest gaze frame as IndicatorsUpdated, so the eye
 * markers line up with the picture.
 */
using System;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Desktop.Irisbond;

internal class IrisbondMonitor : ICustomEyeGazeMonitor, ISupportsVideoMonitorIndicators
{
	private bool _imageEventAttached;

	private FrameEventArgs? _lastFrame;

	public Color LeftColor { get; } = IndicatorColor;
	public Color RightColor { get; } = IndicatorColor;

	public bool FlipImage => false;

	public double MonitorImageScale => 0.2;

	public bool IgnoreMonitorFrames => _device.IgnoreMonitorFrames;

	private static Color IndicatorColor => Color.FromArgb(255, 0, 187, 32);

	public event EventHandler<FrameEventArgs>? FrameRefresh
	{
		add => _device.FrameReceived += value;
		remove => _device.FrameReceived -= value;
	}

	public event EventHandler<FrameEventArgs>? IndicatorsUpdated;

	private IrisbondDevice _device;

	internal IrisbondMonitor(IrisbondDevice device) => _device = device;

	public event EventHandler<VideoMonitorFrameArgs>? VideoMonitorFrameReceived
	{
		add { _videoMonitorFrameReceived += value; UpdateVideoFrameEventHandlers(); }
		remove { _videoMonitorFrameReceived -= value; UpdateVideoFrameEventHandlers(); }
	}

	private event EventHandler<VideoMonitorFrameArgs>? _videoMonitorFrameReceived;

	/// <summary>
	/// Turns image streaming and both subscriptions on when the first video handler is added and
	/// off when the last is removed; _imageEventAttached keeps them from being attached twice.
	/// </summary>
	private void UpdateVideoFrameEventHandlers()
	{
		if (_videoMonitorFrameReceived != null && !_imageEventAttached)
		{
			IrisbondWrapper.SetImageStreaming(_imageEventAttached = true);
			IrisbondWrapper.ImageFrameReceived += OnImageFrameReceived;
			_device.FrameReceived += OnFrameReceived;
		}
		else if (_videoMonitorFrameReceived == null && _imageEventAttached)
		{
			IrisbondWrapper.SetImageStreaming(_imageEventAttached = false);
			IrisbondWrapper.ImageFrameReceived -= OnImageFrameReceived;
			_device.FrameReceived -= OnFrameReceived;
		}
	}

	private void OnFrameReceived(object? sender, FrameEventArgs e) => _lastFrame = e;

	/// <summary>
	/// When monitor frames are ignored, neither the indicators nor the image are raised. Indicators
	/// are skipped until a gaze frame has arrived.
	/// </summary>
	private void OnImageFrameReceived(IntPtr data, int height, int width, int channels, long timestamp)
	{
		if (!IgnoreMonitorFrames)
		{
			if (_lastFrame != null)
			{
				IndicatorsUpdated?.Invoke(this, _lastFrame);
			}

			_videoMonitorFrameReceived?.Invoke(this, new VideoMonitorFramePtrArgs()
			{
				DataPtr = data,
				Width = width,
				Height = height,
			});
		}
	}
}

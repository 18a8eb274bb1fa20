/*
 * Sends protobuf-encoded commands to the device over HID and returns the parsed reply. Each
 * SendHidCommand call is queued on one WorkQueueDispatcher and runs inside TryUsingDeviceStream,
 * where it writes one fixed-size output report and reads the response. A non-success return code
 * adds an error and yields null. CreateSubFeatures asks which features the device supports and
 * creates an EriskayConfig only when a config feature is listed and GetConfig returns a config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Google.Protobuf;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib.HidCmdFeatures;

internal class EriskayHidCmd : IEriskayHidCmd
{
  private readonly WorkQueueDispatcher _workQueue = new();
  
  /// <summary>
  /// Retry window for the probe after a reboot request, which is expected to go unanswered once the
  /// device restarts.
  /// </summary>
  private static readonly TimeSpan _rebootTimeout = TimeSpan.FromSeconds(2.0);
  
  private readonly HidReportInfo _inputReport;
  private readonly HidReportInfo _outReport;
  private readonly IHidDeviceFeature _device;

  internal EriskayHidCmd(IHidDeviceFeature device, HidReportInfo inputReport, HidReportInfo outputReport)
  {
    _device = device;
    _inputReport = inputReport;
    _outReport = outputReport;
  }

  internal async Task<IEnumerable<IEriskayDeviceFeature>> CreateSubFeatures()
  {
    // A failed command or a reply without a feature list counts as no supported features.
    var supportedFeatures = (await SendHidCommand(HidCommand.GetSupportedFeatures))?.SupportedFeatures?.Features
                            ?? Enumerable.Empty<HidCommandFeature>();
    var supported = new List<IEriskayDeviceFeature>();
    if (EriskayConfig.IsSupported(supportedFeatures))
    {
      var config = await SendHidCommand(HidCommand.GetConfig);
      if (config is { Config: not null })
        supported.Add(new EriskayConfig(this, config.Config));
    }
    
    return supported;
  }

  /// <summary>
  /// The caller's member name is captured automatically for the trace and error messages, and
  /// retryTime is passed on to TryUsingDeviceStream.
  /// </summary>
  public async Task<HidCmdMessage?> SendHidCommand(HidCommand command, object? data = null, TimeSpan? retryTime = default, [CallerMemberName] string? caller = default)
  {
    return await _workQueue.QueueWork(() =>
    {
      return _device.TryUsingDeviceStream((stream, error) =>
      {
        Logger.Instance.Trace($"{caller} sending HidCommand {command}");
        // Our protocol is half-duplex, make sure nothing else will send or receive while waiting for our response
        stream.Write(CreateProtobufMessage(command, data));

        // The response is read using the input report length, which can differ from the output
        // report length used for the request.
        var resultData = stream.ReadProtobufResponse(_inputReport.Length);
        var result = HidCmdMessage.Parser.ParseFrom(resultData.ProtobufData);
        Logger.Instance.Trace($"{caller} got {result.ReturnCode} response to HidCommand {command}");

        if (result.ReturnCode == HidCommandReturnCode.Success)
          return result;

        error.Add($"{nameof(EriskayHidCmd)}.{nameof(SendHidCommand)} received {result.ReturnCode} error code for {caller}");
        return null;
      }, retryTime, caller);
    });
  }

  internal async Task RequestReboot()
  {
    await SendHidCommand(HidCommand.Reboot);
    // Device should return a response to request, but will stop responding after the actual reboot
    // So allow request to timeout after return response
    await SendHidCommand(HidCommand.GetSupportedFeatures, retryTime: _rebootTimeout);
  }

  private ProtobufMessage CreateProtobufMessage(HidCommand command, object? data = null)
  {
    var msg = new HidCmdMessage
    {
      Command = command,
    }.WithCommandData(data);
    var raw = msg.EncodeProtobufPayload();
    // Uses the output report's id and length. The constructor throws InvalidDataException if the
    // encoded payload plus two bytes exceeds that length.
    return new ProtobufMessage(_outReport.Id, raw, _outReport.Length);
  }
}

/*
 * Declares a phone link for one user. Connect and Disconnect each take a timeout, and Call,
 * AcceptCall and EndCall handle calls. Voice data is built with CreateVoiceDataContainer and then
 * passed to SendVoiceData. IGridPhoneServiceFactory creates a service for a given UserViewModel.
 */
using System;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.PhoneSystems;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
  public interface IGridPhoneService : IDisposable
  {
    Task Disconnect(TimeSpan timeout);
    Task<bool> Connect(string address, TimeSpan timeout);
    IGridPhoneVoiceData CreateVoiceDataContainer();
    void SendVoiceData(IGridPhoneVoiceData data);
    void Call(string number);
    void AcceptCall();
    void EndCall();

    /// <summary>
    /// These plain EventHandler events carry no data, so listeners read LineState, IsSmsSyncing or
    /// AudioOutVolume after each one.
    /// </summary>
    event EventHandler LineStateChanged;
    /// <summary>The phone rings: the caller's number.</summary>
    event EventHandler<string> IncomingCall;
    event EventHandler SmsSyncingChanged;
    event EventHandler PhoneStatusChanged;
    event EventHandler AudioOutVolumeChanged;

    bool UsePhoneCallAudioStreaming { get; set; }
    PhoneLineState LineState { get; }
    int AudioOutVolume { get; set; }
    bool IsSmsSyncing { get; }
  }

  public interface IGridPhoneServiceFactory
  {
    IGridPhoneService Create(UserViewModel user);
    bool AttemptCallCenterMigration(UserViewModel user);
  }
}

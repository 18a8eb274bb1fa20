/*
 * Stand-in for NAudio's Windows audio endpoints (Core Audio / WASAPI: MMDeviceEnumerator, MMDevice,
 * WasapiOut), which are COM objects of Windows and throw elsewhere. This machine has no sound
 * card: the stand-in offers one render endpoint, the same device the DirectSound stand-in
 * (stubs/dsound) lists, and WasapiOut plays on it by pulling the audio from its wave provider at
 * the pace of its format (as a sound card does), so what the audio carries, such as word events,
 * happens in time; the audio itself goes nowhere. These files are compiled into the speech part
 * off Windows, where they take the place of NAudio's own types of the same names.
 */
using System;
using System.Collections.Generic;
using NAudio.CoreAudioApi.Interfaces;

namespace NAudio.CoreAudioApi
{
    internal class MMDevice
    {
        internal MMDevice(string id, string friendlyName)
        {
            ID = id;
            FriendlyName = friendlyName;
        }

        public string ID { get; }

        public string FriendlyName { get; }

        public override string ToString() => FriendlyName;
    }

    internal class MMDeviceEnumerator : IDisposable
    {
        /// <summary>The one output device of this machine (the DirectSound stand-in names it too).</summary>
        internal static readonly MMDevice Speakers = new MMDevice("{0.0.0.00000000}.{5f1c2e8a-0000-4000-8000-000000000001}", "Speakers (Stand-in Audio)");

        private readonly List<IMMNotificationClient> _clients = new List<IMMNotificationClient>();

        public IEnumerable<MMDevice> EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState dwStateMask)
        {
            if (dataFlow != DataFlow.Capture && (dwStateMask & DeviceState.Active) != 0)
                yield return Speakers;
        }

        public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            if (dataFlow == DataFlow.Capture)
                throw new InvalidOperationException("No capture device");
            return Speakers;
        }

        public int RegisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            lock (_clients)
                _clients.Add(client);
            return 0;
        }

        public int UnregisterEndpointNotificationCallback(IMMNotificationClient client)
        {
            lock (_clients)
                _clients.Remove(client);
            return 0;
        }

        public void Dispose()
        {
        }
    }
}

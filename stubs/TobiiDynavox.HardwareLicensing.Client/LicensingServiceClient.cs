/*
 * Stand-in for the hardware-licensing service's client library, which talks to the device maker's
 * licensing service. That service can't be had, so this client always refuses: the device holds no
 * licence key and no licensed options.
 */
using System;

namespace TobiiDynavox.HardwareLicensing.Client
{
    public sealed class LicensingServiceClient : IDisposable
    {
        public string LicenseKey => null;

        public string LicensedOptions => null;

        public void Dispose()
        {
        }
    }
}

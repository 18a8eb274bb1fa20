using InTheHand.Net;
using SyreVan.GridPhone.MessageAccessProfile;

namespace SyreVan.GridPhone.ObexFramework
{
    /// <summary>
    /// Data for an unsolicited request event
    /// </summary>
    public partial class ObexServiceRequestEventArgs
    {
        /// <summary>
        /// Where the event originated
        /// </summary>
        public BluetoothAddress Sender { get; set; }

    }
}

/*
 * Keeps one ConnectionInfo per service and applies its back-off and keep-alive rules for the phone
 * currently targeted. Asking about a different address wipes the state of every service, so
 * switching phones starts again with immediate attempts.
 */
using InTheHand.Net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.GridPhone.Framework
{
    internal class PhoneServices
    {
        /// <summary>
        /// Built into a list once, so repeated enumeration does not query the enum again.
        /// </summary>
        internal static readonly IEnumerable<GridPhoneServices> All = Enum.GetValues(typeof(GridPhoneServices)).OfType<GridPhoneServices>().ToList();
        internal static readonly IEnumerable<GridPhoneServices> Required = new[] { GridPhoneServices.HandsFree, GridPhoneServices.Messaging };

        private readonly Dictionary<GridPhoneServices, ConnectionInfo> _connectionInfo = Enum.GetValues(typeof(GridPhoneServices))
            .OfType<GridPhoneServices>().ToDictionary(v => v, v => new ConnectionInfo());

        private BluetoothAddress _currentAddress;

        internal void ResetConnectionAttempts() { foreach (var service in All) ResetConnectionAttempts(service); }

        internal void ResetConnectionAttempts(GridPhoneServices service) => _connectionInfo[service].ResetConnectionAttempts();

        /// <summary>
        /// A service in use pushes its deadline 10 minutes ahead first, so it never asks for a
        /// keep-alive. An idle one asks once its deadline passes, and one never used since Reset
        /// asks at once because its deadline is the default.
        /// </summary>
        internal bool ShouldSendKeepAliveMessage(GridPhoneServices service, bool inUse) => _connectionInfo[service].UpdateKeepAliveTimestamp(inUse) < TimerService.Now;

        internal bool CanAttemptConnection(GridPhoneServices service, BluetoothAddress address)
        {
            // if the address has changed between calls then we want to clear all connection attempt info
            if (_currentAddress != address)
            {
                _currentAddress = address;
                foreach (var connectInfo in _connectionInfo.Values)
                    connectInfo.Reset();
            }
            return _connectionInfo[service].CanAttemptConnection();
        }
    }
}

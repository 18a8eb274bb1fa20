namespace SyreVan.GridPhone.HandsFree
{
    /// <summary>
    /// The State of Phone
    /// </summary>
    public enum PhoneState
    {
        /// <summary>
        /// No phone is connected to this service
        /// </summary>
        Disconnected,

        /// <summary>
        /// Phone is connected to this service, not in a phone call
        /// </summary>
        OnHook,

        /// <summary>
        /// Phone is offhook, but not in a call (Music playing)
        /// </summary>
        OffHook,

        /// <summary>
        /// Incoming call
        /// </summary>
        IncomingCall,

        /// <summary>
        /// Outgoing call
        /// </summary>
        OutgoingCall,
    }
}

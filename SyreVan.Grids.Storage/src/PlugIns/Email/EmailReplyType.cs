using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Email
{
    /// <summary>
    /// Identifies the various ways this product can reply to messages.
    /// </summary>
    public enum EmailReplyType
    {
        /// <summary>
        /// The type with which the plugin sends out replies to everyone.
        /// </summary>
        [Translate( "Reply to all", "Email" )]
        All,
        /// <summary>
        /// The type with which the plugin maintains a sender reply type.
        /// </summary>
        [Translate( "Reply to sender", "Email" )]
        Sender,
        None, Default = All,
        NewMessage = None
    }
}

using SyreVan.Grids.Storage.XmlSerialization;

namespace SyreVan.Grids.Storage.Grid3.Accounts
{
    /// <summary>
    /// Saves the contents of a user's currently-remembered password, etc.
    /// </summary>
    public class MelmeDexSettings : KeepsUnknownNodesBase
    {
        public string Username { get; set; }

        public string EncryptedPassword { get; set; }
    }
}

/*
 * Email connection security, values 0 to 2: none, StartTLS upgrade, or TLS from connect.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum SecureConnectionOptions
{
    [Translate("No encryption", "Email")]
    None,
    [Translate("StartTLS encryption", "Email")]
    StartTls,
    [Translate("TLS encryption", "Email")]
    SslOnConnect
}

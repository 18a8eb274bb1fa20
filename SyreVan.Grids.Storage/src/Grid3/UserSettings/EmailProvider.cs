/*
 * Email account choices; Display gives the three named providers a short name, while Translate
 * gives every member its settings label.
 */
using System.ComponentModel.DataAnnotations;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum EmailProvider
{
    [Translate("No email account", "User Settings")]
    None,
    [Display(Name="Google")]
    [Translate("Google account", "User Settings")]
    Google,
    [Display(Name="Outlook.com")]
    [Translate("Outlook.com or Hotmail account", "User Settings")]
    Outlook,
    [Display(Name="Yahoo!")]
    [Translate("Yahoo! account", "User Settings")]
    Yahoo,
    [Translate("IMAP and SMTP accounts", "User Settings")]
    Custom
}

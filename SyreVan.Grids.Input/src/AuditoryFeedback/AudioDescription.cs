/*
 * Pairs a user language with a description text. Both are optional and stay null when omitted, and
 * neither can change after construction.
 */
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

// ReSharper disable once CheckNamespace
namespace SyreVan.Grids.Input.AuditoryFeedback
{
  public class AudioDescription
  {
    private readonly UserLanguage _language;
    private readonly string _description;

    public UserLanguage Language
    {
      get { return _language; }
    }

    public string Description
    {
      get { return _description; }
    }

    public AudioDescription(UserLanguage language = null, string description = null)
    {
      _language = language;
      _description = description;
    }
  }
}

/*
 * Selects which legal text to request: privacy policy, terms of use or EULA.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGridsLicences
{
    public enum LegalTextType
    {
        PrivacyPolicy,
        TermsOfUse,
        Eula,
    }

}

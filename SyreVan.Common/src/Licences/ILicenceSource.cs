namespace SyreVan.Licences
{
    /// <summary>Gives the licence of a product by its licence code.</summary>
    public interface ILicenceSource
    {
        Licence GetLicence(string licenceCode);
    }
}

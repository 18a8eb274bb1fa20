/*
 * Identifies one field of a contact.
 */
namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;

public enum ContactField
{
    Name,
    Phone,
    Email
}

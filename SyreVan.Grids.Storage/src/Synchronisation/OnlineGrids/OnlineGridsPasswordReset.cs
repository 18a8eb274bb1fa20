/*
 * Builds the password-reset request body, a PasswordReset element holding the email, and returns
 * it as XML text.
 */
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsPasswordReset
    {
        public string Email;

        public string ToXml()
        {
            XElement el = new XElement("PasswordReset",
                new XElement("Email", Email)
            );
            return el.ToString();
        }
    }
}
